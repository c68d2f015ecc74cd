/*
 * Base for scene controllers: it plays named clips through one AudioSource, fades music while
 * m_bgmfade is set, and offers no-op callbacks for subclasses.
 */
using UnityEngine;

public abstract class GameBasic : MonoBehaviour 
{	

	public AudioClip[]	m_audioClips;
	public AudioSource	m_audioSource;
	protected bool		m_bgmfade;

	void Start () 
	{
	}
	
	void Update () 
	{
	}

	protected void update_bgmfade(AudioSource audiosource)
	{
		if (m_bgmfade && audiosource.volume > 0) {
			// Volume drops by one per second, so a fade from 1 lasts about a second before
			// stopping.
			audiosource.volume -= Time.deltaTime;
			if (audiosource.volume <= 0) {
				audiosource.volume = 0;
				audiosource.Stop();
				m_bgmfade = false;
			}
		}
	}

	public void play_wave(string strName = "button00")
	{
		for (int i=0; i  < m_audioClips.Length; i++)
		{
			AudioClip	c = m_audioClips[i];
			// The first clip with a matching name plays; an unknown name plays nothing.
			if (c.name == strName){
				GameDefine.Define.Instance.PlayWave(m_audioSource, c);
				return;
			}
		}
	}

	public virtual void did_fade_end(){
		
	}
	
	public virtual void failed_purchase(string message)
	{
		
	}
	
	public virtual void UnityAdsVideoCompleted(bool skipped)
	{
		
	}
	
	public virtual void ResponseMessagebox(bool isYes)
	{
		
	}
	
	public virtual void success_purchase(bool isSuccess, string productID)
	{
		
	}

}
