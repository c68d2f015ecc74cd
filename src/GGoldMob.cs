/*
 * A bonus object that flies in a straight line toward where the player stood when it spawned, and
 * pays coins if tapped. create_client sets its start and heading. Update moves it at SPEED until
 * tapped, and destroys it once it has lived LIVETIME seconds, dropping an enlarged coin if it was
 * tapped. The static _isAlive lets isTouch raycast against the enabled instance, and the die
 * animation's end trigger shortens the lifetime.
 */
using UnityEngine;
using SmoothMoves;

public class GGoldMob : MonoBehaviour 
{
	private const float		SPEED = 760f;
	private const float		LIVETIME = 4f;
	public const float		MOB_CREATE_TIME = 30.0f;
	
	public BoneAnimation 	mAnim ;
	public GameObject 		m_shadow ;

	private float 			m_timer_life;
	private Vector3 		m_direction = new Vector3();
	private bool			m_isClick = false;
	
	/// <summary>
	/// Set on enable and cleared on disable. With several instances, the last one enabled or
	/// disabled decides it.
	/// </summary>
	public static GGoldMob	_isAlive = null;
	
	void Awake()
	{
		mAnim.RegisterUserTriggerDelegate(userTriggerEvent);
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnEnable()
	{
		_isAlive = this;
	}
	
	void OnDisable()
	{
		_isAlive = null;
	}
	
	public void create_client(int xp , int yp)
	{
		GameRuns runs = GameRuns.GetRuns();
		
		this.transform.localPosition = new Vector3(xp ,yp ,0);
		findDirection(runs.player.transform.localPosition);
		mAnim.Stop();
		mAnim.Play(0);
		
		GObject.SetObjectZPosition(this.gameObject);
	}
	
		
	/// <summary>
	/// Flips y, normalizes, and buckets the angle against (-1,0) into eight sectors. Earlier checks
	/// win where ranges overlap, such as 65 to 70. create_client uses only the m_direction side
	/// effect.
	/// </summary>
	private int findDirection(Vector3 cp)
	{
        var v = new UnityEngine.Vector2();
            v.x	= cp.x - this.transform.localPosition.x;
            v.y	= -(cp.y - this.transform.localPosition.y);
            v.Normalize();

		int vdir = 1 ;
        float a = GMath.Instance.GetAngleCGPoints(v, new UnityEngine.Vector2(-1.0f , 0.0f));
		int degree = GMath.Instance.ToDegree(a);
		if(degree<0){
			degree+=360;
		}
		
		if(degree>=65 && degree<115){
			vdir = 5 ;		
		}else if(degree>=115 && degree<160){	
			vdir = 6 ;		
		}else if(degree>=160 && degree<205){	
			vdir = 7 ;		
		}else if(degree>=205 && degree<250){	
			vdir = 8 ;		
		}else if(degree>=250 && degree<295){	
			vdir = 1 ;		
		}else if(degree>=295 && degree<340){	
			vdir = 2 ;		
		}else if(degree>=25 && degree<70){	
			vdir = 4 ;		
		}else{ 
			vdir = 3 ;		
		}

		
		m_direction.x = v.x ;
		// y is flipped back so the heading points at the target in local coordinates.
		m_direction.y = -v.y ;
		
		return vdir ;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_isClick)
		{
            CheckTouch();
		
			Vector3 v = this.transform.localPosition ;
			v.x += SPEED * m_direction.x * Time.deltaTime ;
			v.y += SPEED * m_direction.y * Time.deltaTime ;
			v.z = -10.0f ;
			this.transform.localPosition = v ;
		}
		
		m_timer_life += Time.deltaTime ;
		if(m_timer_life>LIVETIME)
		{
			if(m_isClick)
			{
				// At stage 5 this gives 40 coins, or 240 when _openedDifficult is above zero.
				int coin = 30 + GameDefine.Define._stageno * 2 ;
				if( GameDefine.Define._openedDifficult > 0 ){
					coin += 200;
				}
				
				UnityEngine.GameObject coinObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Coin")) as UnityEngine.GameObject;
				GCoin coins = coinObj.GetComponent<GCoin>();
				coins.create_coin("",GClient.IDNR_COIN,(int)this.transform.localPosition.x,(int)this.transform.localPosition.y,coin);
				coinObj.gameObject.transform.localScale = new Vector3(2.2f , 2.2f  ,1.0f);
			}

			Destroy(this.gameObject);
		}
	}
	
	public static bool isTouch(){
		if(_isAlive != null){
			GameRuns runs = GameRuns.GetRuns();
			
			Ray ray = runs.m_mainCamera.ScreenPointToRay(InputHelper.TouchPos);
			RaycastHit hit = new RaycastHit();
			if(_isAlive.gameObject.collider.Raycast( ray, out hit, 100000f)){
				return true;
			}
		}
		return false;
	}	
	
	private void CheckTouch()
	{
		if(InputHelper.IsPressed && isTouch())
		{
			m_isClick = true;
							
			GameRuns runs = GameRuns.GetRuns();	
			runs.play_wave("goldbox");
			
			mAnim.Play("die");
			Vector3 checkpos = this.transform.localPosition;
			checkpos.z = -10;
			runs.addAnimateEffect("M39ef",GObject.EF_ANIMATE,checkpos,"idle");
		}
	}
	
	private void userTriggerEvent(UserTriggerEvent evt)
	{
		if(evt.tag == "EndAnimation")
		{
			// Jumps the lifetime to its limit. Because the check is strict, the object is
			// destroyed on the next frame that adds time.
			m_timer_life = LIVETIME;
		}
	}
}
