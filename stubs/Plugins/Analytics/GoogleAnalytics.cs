// Stand-in for the analytics plug-in: events are queued and Dispatch prints them (`analytics: category/action[/label]`).
using System.Collections.Generic;
using UnityEngine;

public class GAEvent
{
    public string category, action, label;

    public GAEvent(string category, string action) : this(category, action, null) { }
    public GAEvent(string category, string action, string label)
    {
        this.category = category;
        this.action = action;
        this.label = label;
    }
}

public class GoogleAnalytics
{
    static GoogleAnalytics _instance;
    public static GoogleAnalytics Instance { get { return _instance ?? (_instance = new GoogleAnalytics()); } }

    readonly List<GAEvent> _queue = new List<GAEvent>();

    public void Add(GAEvent e) { _queue.Add(e); }

    public void Dispatch()
    {
        foreach (GAEvent e in _queue)
            Engine.Log("analytics: " + e.category + "/" + e.action + (e.label != null ? "/" + e.label : ""));
        _queue.Clear();
    }
}
