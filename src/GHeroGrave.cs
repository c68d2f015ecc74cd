/*
 * Shows a countdown where a fallen hero lies and revives that hero when it ends. initialize hides
 * the hero's animation and shadow, swaps the portrait and shows the revive label, choosing the
 * concrete hero type by idnr (1, 3 or 4). Update works only while the run is in its running state.
 * It refreshes the label on each whole second, and at the end it spawns a feather effect and waits
 * 2.4 s. It then restores the hero's visuals, calls revival_step and destroys itself. For any
 * other idnr value, every switch does nothing.
 */
using UnityEngine;

public class GHeroGrave : MonoBehaviour
{
	/// <summary>
	/// idnr must match the concrete type, since each case casts directly and a mismatch throws.
	/// </summary>
	GClient	m_client;
	/// <summary>
	/// Elapsed countdown seconds. OnEnable does not reset this.
	/// </summary>
	float m_timer;
	/// <summary>
	/// Greater than zero only during the final delay after the countdown. OnEnable resets it.
	/// </summary>
	float m_timer_reviveFeather = 0.0f;
	float m_timeMax				= 10.0f;
	
	void Awake()
	{
		
	}

	void Start ()
	{
		
	}
	
	void OnEnable()
	{
		m_timer_reviveFeather 	= 0.0f;
	}
	
	public void initialize(GClient client, float idleTime)
	{
		m_client = client;
		m_timeMax	= idleTime;
		switch (m_client.idnr) 
		{
			case 1:
				GPlayer _client1 = (GPlayer)m_client;
				
				_client1.mAnim.gameObject.SetActive(false);
		
				_client1.m_shadow.SetActive(false);

				_client1.m_portrait.spriteName		= "play_hero00_01";

				_client1.m_strReviveTime.gameObject.SetActive(true);
				_client1.m_strReviveTime.text		= m_timeMax.ToString();
			
				break;
			case 3:
				GJupalgae	_client3 = (GJupalgae)m_client;
			
				_client3.mAnim.gameObject.SetActive(false);
			
				_client3.m_shadow.SetActive(false);

				_client3.m_portrait.spriteName		= "play_hero02_01";

				_client3.m_strReviveTime.gameObject.SetActive(true);
				_client3.m_strReviveTime.text		= m_timeMax.ToString();
			
				break;
			case 4:
				GSaojung	_client4 = (GSaojung)m_client;
			
				_client4.mAnim.gameObject.SetActive(false);
			
				_client4.m_shadow.SetActive(false);

				_client4.m_portrait.spriteName		= "play_hero03_01";

				_client4.m_strReviveTime.gameObject.SetActive(true);
				_client4.m_strReviveTime.text		= m_timeMax.ToString();
			
				break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GameRuns.GetRuns().gamestate != GameRuns.EState.ST_RUNNING)
			return;
		
		if (m_timer_reviveFeather > 0.0f)
		{
			// When the delay ends, the hero's visuals come back and this grave object is
			// destroyed.
			m_timer_reviveFeather	-= Time.deltaTime;
			if (m_timer_reviveFeather <= 0.0f)
			{
				m_timer_reviveFeather = 0.0f;
				
				switch (m_client.idnr) 
				{
					case 1:
						GPlayer _client1 = (GPlayer)m_client;
				
						_client1.mAnim.gameObject.SetActive(true);
				
						_client1.m_shadow.SetActive(true);

						_client1.m_strReviveTime.gameObject.SetActive(false);
						_client1.m_portrait.spriteName 		= "play_hero00_00";
						
						_client1.revival_step();
						Destroy(gameObject);
						break;
					case 3:
						GJupalgae	_client3 = (GJupalgae)m_client;
			
						_client3.mAnim.gameObject.SetActive(true);
			
						_client3.m_shadow.SetActive(true);

						_client3.m_strReviveTime.gameObject.SetActive(false);
						_client3.m_portrait.spriteName 		= "play_hero02_00";
			
						_client3.revival_step();
						Destroy(gameObject);
						break;
					case 4:
						GSaojung	_client4 = (GSaojung)m_client;
			
						_client4.mAnim.gameObject.SetActive(true);
			
						_client4.m_shadow.SetActive(true);

						_client4.m_strReviveTime.gameObject.SetActive(false);
						_client4.m_portrait.spriteName 		= "play_hero03_00";
			
						_client4.revival_step();
						Destroy(gameObject);
						break;
				}
			}
		}
		else
		{
			float prevtime = m_timer;
			m_timer		+= Time.deltaTime;
			
			// Acts only when a whole second is crossed. For example, with m_timeMax 10, moving
			// from 2.98 to 3.01 shows 7.
			if ((int)m_timer > (int)prevtime)
			{
				switch (m_client.idnr) 
				{
					case 1:
						GPlayer _client1 = (GPlayer)m_client;
				
						_client1.m_strReviveTime.text		= ((int)(m_timeMax - (int)m_timer)).ToString();
						break;
					case 3:
						GJupalgae	_client3 = (GJupalgae)m_client;
						
						_client3.m_strReviveTime.text		= ((int)(m_timeMax - (int)m_timer)).ToString();
						break;
					case 4:
						GSaojung	_client4 = (GSaojung)m_client;
						
						_client4.m_strReviveTime.text		= ((int)(m_timeMax - (int)m_timer)).ToString();
						break;
				}

				// The feather spawns when the whole-second counts match, but the delay starts only
				// once the exact time is reached. With m_timeMax 10.5, a feather spawns at 10 and
				// again at 11, and the delay starts at 11.
				if ((int)m_timer >= (int)m_timeMax)
				{
					if (m_timer >= m_timeMax)
					{
						m_timer_reviveFeather = 2.4f;
					}
					
					// Jump Feather	
					GameObject	feather	= Instantiate(Resources.Load("Prefabs/ReviveFeather")) as GameObject;
					feather.transform.localPosition	= m_client.transform.localPosition;
					
				}
			}
		}
	}
}
