using UnityEngine;
using System.Collections;
using GameDefine;

public class GameToChange : MonoBehaviour {


	public static string m_to_scene = "GameLogo";

	void Awake()
	{
	}

	void OnDestroy()
	{
	}

	void Start()
	{
		StartCoroutine( "LoadGameLevel");
	}

	void Update()
	{
	}


	/// <summary>
	/// Frees memory in steps, then loads the scene named by m_to_scene. Callers set it before
	/// switching here.
	/// </summary>
	IEnumerator LoadGameLevel()
	{
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		yield return new WaitForSeconds(0.2f);

		Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0.2f);

		Application.LoadLevel( m_to_scene);
	}
}
