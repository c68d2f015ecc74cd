using UnityEngine;

/// <summary>
/// Changes scene behind a fade: waits fadeOut seconds, loads the scene, waits fadeIn seconds,
/// then calls did_fade_end() on the new scene's GameBasic (the object tagged "GameState"). A call
/// made before a running fade has loaded its scene is ignored. Times are real seconds, so a paused
/// game (timeScale 0) still changes scene. Nothing is drawn, so the colour is not kept.
/// </summary>
public class AutoFade : MonoBehaviour
{
	static AutoFade m_instance = null;

	string m_scene;
	float m_fadeOut;
	float m_fadeIn;
	float m_startTime;
	bool m_isLoaded = false;

	public static void LoadLevel(string scene, float fadeOut, float fadeIn, Color color)
	{
		if (m_instance != null && !m_instance.m_isLoaded)
		{
			return;
		}
		GameObject go = new GameObject("AutoFade");
		DontDestroyOnLoad(go);
		m_instance = go.AddComponent<AutoFade>();
		m_instance.m_scene = scene;
		m_instance.m_fadeOut = fadeOut;
		m_instance.m_fadeIn = fadeIn;
		m_instance.m_startTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float elapsed = Time.realtimeSinceStartup - m_startTime;
		if (!m_isLoaded)
		{
			if (elapsed >= m_fadeOut)
			{
				m_isLoaded = true;
				m_startTime = Time.realtimeSinceStartup;
				Application.LoadLevel(m_scene);
			}
		}
		else if (elapsed >= m_fadeIn)
		{
			GameObject state = GameObject.FindWithTag("GameState");
			if (state != null)
			{
				GameBasic basic = state.GetComponent<GameBasic>();
				if (basic != null)
				{
					basic.did_fade_end();
				}
			}
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}
}
