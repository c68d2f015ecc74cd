/*
 * Runs a guardian character that stands idle, takes hits on a regenerating barrier and then on hit
 * points, and moves to one of five fixed spots after heavy damage. Each Update refreshes the
 * shared run object, advances the state machine in step, tints the mesh while the damage timer is
 * running and regenerates HP. Hits arrive through setDamagePointWithPoint, which acts only while
 * the guarder is idle and alive. Once the accumulated HP loss reaches half the maximum, a jump
 * plays; the animation's EndJump trigger then lets step plan a tile path and walk it. Stats come
 * from static tables that ReadInformation fills once, and Start indexes them by the current level
 * values.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;
using GameDefine;


public class GGuarder : GClient
{
	/// <summary>
	/// Values for the inherited state field. IS_IDLE_INIT is the only state that accepts damage and
	/// shows the Holy Grace object.
	/// </summary>
	public static class STATE { public const int IS_IDLE_INIT = 0, IS_DAMAGED = 1, IS_ENTERING = 2, IS_MOVING = 3; }
	
	/// <summary>
	/// Reassigned at the top of every Update, before step uses it.
	/// </summary>
	GameRuns runs;
		
	public UISlider		m_hpGage;
	public GameObject		m_objDamaged;
	public UILabel			m_strBarrierPoint;
	
	/// <summary>
	/// Waypoint tile centres, ordered from the guarder toward the destination. step takes the head
	/// entry as the next target.
	/// </summary>
	List<Vector2>		iPath = new List<Vector2>();
	
	/// <summary>
	/// Fixed destination points in local coordinates. findPath picks among them at random.
	/// </summary>
	Vector2[]			iRunAway = new Vector2[5];
	
	// Hero's Holy Grace
	public BoneAnimation		m_objHolyGrace;
	float	timer_barrier 	= 0;
	
	/// <summary>
	/// Set by animation triggers in userTriggerEvent. step reads the jump and damage flags and
	/// clears them.
	/// </summary>
	bool		m_isEndJump		= false;
	bool		m_isEndDamage	= false;
	bool		m_isEndDown		= false;
	
	/// <summary>
	/// Seconds since the last speech balloon. A hit resets it, so idle chatter starts again only 20
	/// s after the last hit.
	/// </summary>
	float		m_timerBalloon	= 0;
	
	/// <summary>
	/// Current barrier, kept as a float so small per-frame regeneration adds up. Its maximum is
	/// held in mbarrier.
	/// </summary>
	float		cbarrier;
	AntiHackInt	mbarrier;
	
	void Awake ()
	{
		mbarrier 	= new AntiHackInt(0);
		
		iRunAway[0] = new Vector2(700.0f,  700.0f);
		iRunAway[1] = new Vector2(1034.0f, 500.0f);
		iRunAway[2] = new Vector2(1374.0f, 700.0f);
		iRunAway[3] = new Vector2(1253.0f, 985.0f);
		iRunAway[4] = new Vector2( 796.0f, 928.0f);
		
		// Without this registration the End* triggers never arrive, and the damaged and entering
		// states would never advance.
		mAnim.RegisterUserTriggerDelegate(userTriggerEvent);
	}

	void Start ()
	{
		// Speed comes from the att column of the base row for the current grade, so
		// ReadInformation must already have run.
		speed 		= _BaseInfo[GameDefine.Define._Hero1GradeLv].att;
		chp			= mhp = _BaseInfo[GameDefine.Define._Hero1GradeLv].hp;
        if (GameDefine.Define._Hero1HolyGraceLv > 0)
        {
			m_objHolyGrace.gameObject.SetActive(true);
		}
		// getMaxBarrier also writes mbarrier, which the label on the next line reads.
		cbarrier	= getMaxBarrier();
		 
		m_strBarrierPoint.text	= ((int)cbarrier).ToString() + " / " + mbarrier.Int;
	}
	
	void OnEnable()
	{
		
	}
	
	public override void create_client(string path, int idx, int xp, int yp)
	{
		base.create_client(path, idx, xp, yp);
		
		setAction("idle00");
		
		mAnim.SetMeshColor(Color.white);
		m_objHolyGrace.SetMeshColor(Color.white);
		
		calcBackupPosition();
	}
	
	void Update ()
	{
		runs		= GameRuns.GetRuns();
		
		step();
		
		UpdateActionAnim();
		
		// The timer counts down and is clamped at zero. Checking the blue channel means the red
		// tint, and the return to white, are each set once rather than every frame.
		m_damageTimer	-= Time.deltaTime;
		if (m_damageTimer <= 0.0f)
		{
			m_damageTimer	= 0.0f;
		}	
		
		if (m_damageTimer > 0.0f)
		{
			if (mAnim.mMeshColor.b >= 1.0f)
			{
				mAnim.SetMeshColor(new Color(1.0f, 0.4f, 0.4f));
			}
			
		}
		else
		{
			if (mAnim.mMeshColor.b < 0.5f)
			{
				mAnim.SetMeshColor(Color.white);
				
			}
		}
		
		// The gauge is updated only when the integer part of chp changes, for example from 99.8 to
		// 100.1.
		int	hp_val	= (int)chp;
		if (chp > 0)
			AutoRecoveryHP(Time.deltaTime, 0.5f);
		int	hp_val1	= (int)chp;
		if (hp_val != hp_val1)
			m_hpGage.value 	= chp / mhp;
	}
	
	public bool isEndDown()
	{
		return m_isEndDown;
	}
	
	public void SetEndDown(bool isEnd)
	{
		m_isEndDown = isEnd;
	}
	
	public float getRevivalTime()
	{
		iStat val = _ReviveTime[GameDefine.Define._Hero1ReviveLv];
		return (float)val.keeptime;
	}
	
	/// <summary>
	/// Returns the att value of the Holy Grace row for the current level and stores it in mbarrier
	/// as a side effect.
	/// </summary>
	public float getMaxBarrier()
	{
		iStat val = _HolyGrace[GameDefine.Define._Hero1HolyGraceLv];
		int iv	= val.att;
		mbarrier.Int	= iv;
		return iv;
	}
	
	public override float getMaxHP()
	{
		iStat val = _BaseInfo[GameDefine.Define._Hero1GradeLv];
		return val.hp;
	}
	
	/// <summary>
	/// Clears the previous path before planning and zeroes the direction, so nothing moves if
	/// planning fails.
	/// </summary>
	public void findPath()
	{
		Vector3 pos = transform.localPosition;
		iPath.Clear();
		vdirect = Vector2.zero;
		
		Vector2 d   = iRunAway[Random.Range(0, 5)];
		
		float distance	= GMath.Instance.GetLength(pos.x, pos.y, d.x, d.y);
		// If the first random pick is within 40 units, up to five more random picks look for one
		// that is farther away. If none is farther, the close pick is kept and the one-tile check
		// below usually ends the search.
		if (distance < 40.0f)
		{
			for (int idx = 0; idx < 5; idx++) 
			{
				Vector2 targ 	= iRunAway[Random.Range(0, 5)];
				float	targDistance 	= GMath.Instance.GetLength(pos.x, pos.y, targ.x, targ.y);
				
				if (targDistance > distance)
				{
					d = targ;
					break;	
				}
			}
		}
		
		int tileSize = GStage.Instance.GetTileWidth();
		 
		// Within one tile the path search is skipped and iPath stays empty, so the guarder stays
		// where it is.
		if (GMath.Instance.GetLength(d.x, d.y, pos.x, pos.y) <= tileSize)
			return; // too close

		// Tile indices use truncation for x and floor for y, which matters for negative y values.
		iNode list = GStage.Instance.findPath((int)(pos.x / tileSize), Mathf.FloorToInt(pos.y / tileSize), (int)(d.x / tileSize), Mathf.FloorToInt(d.y / tileSize));
		if (list != null)
		{
			iNode targ = list;
			// Nodes are read from the destination back through prev and inserted at the front, so
			// iPath ends up in walking order. At most 99 are kept, so a longer path loses the
			// nodes nearest the start.
			while (targ != null)
			{
				if (iPath.Count >= 99)
					break;
				
				// Converts a tile back to its centre, with the row negated. For example, tileSize
				// 64 and node (3, 2) give (224, -96).
				Vector2 pv = new Vector2(targ.x * tileSize + tileSize / 2, -targ.y * tileSize + tileSize / 2);
				iPath.Insert(0, pv);	
				targ = targ.prev;
			}
		}
	}
	
	/// <summary>
	/// Always returns 0. It runs every frame even when the game is not running, so timers, the Holy
	/// Grace visibility and movement still update.
	/// </summary>
	private int step()
	{
		float etime = Time.deltaTime;
		if (runs.gamestate == GameRuns.EState.ST_RUNNING)
		{
			if (chp > 0.0f)
			{
				mhp 	= getMaxHP();
				
				
				
				if (GameDefine.Define._Hero1HoryForceLv > 0)	// 보호막의 힘 증가
				{
					if (cbarrier < mbarrier.Int)
					{
						int oldb = (int)cbarrier;
	                    // Regeneration per second is the Holy Grace att times the Holy Force att
	                    // times 0.0001. For example, 200 × 500 × 0.0001 = 10 barrier points per
	                    // second, clamped to the maximum.
	                    cbarrier += etime * (_HolyGrace[GameDefine.Define._Hero1HolyGraceLv].att * (_HolyForce[GameDefine.Define._Hero1HoryForceLv].att * 0.0001f));
						if (cbarrier > mbarrier.Int)
							cbarrier = mbarrier.Int;
						
						// The label is rewritten only when the whole-number barrier value changes.
						if (oldb != (int)cbarrier)
							m_strBarrierPoint.text	= ((int)cbarrier).ToString() + " / " + mbarrier.Int;
					}
				}
				
				m_timerBalloon += etime;
				if (m_timerBalloon >= 20.0f)
				{
					m_timerBalloon	= 0.0f;
					
					// Picks a random key from 00 to 17 for the idle balloon text.
					string sBalloonName = "BalloonNor" + Random.Range(0, 18).ToString("D2");
					runs.ShowBalloonMsg(Localization.Get(sBalloonName));
				}
				
			}
		}
		
		
		
		// Set to 1 s on a hit. A new hit sets it again only after it has counted down to zero.
		if (m_damaged > 0.0f)
		{
			m_damaged -= etime;
			if (m_damaged <= 0.0f)
				m_damaged	= 0.0f;
		}
		
		// The Holy Grace visual is shown only while idle and is hidden in every other state.
		if (GameDefine.Define._Hero1HolyGraceLv > 0)
		{
			if (state != STATE.IS_IDLE_INIT)
			{
				if (m_objHolyGrace.gameObject.activeSelf == true)
				{
					m_objHolyGrace.gameObject.SetActive(false);
				}
			}
			else
			{
				if (m_objHolyGrace.gameObject.activeSelf == false)
				{
					m_objHolyGrace.gameObject.SetActive(true);
				}
			}
		}
		
		// step starts from the current position and writes it back at the end, so only the moving
		// state actually changes it.
		Vector3 np = transform.localPosition;
		switch (state)
		{
			case STATE.IS_IDLE_INIT:
				break;
			case STATE.IS_DAMAGED:
				if (m_isEndDamage == true)
				{
					m_isEndDamage	= false;
					
					state			= STATE.IS_IDLE_INIT;
					
					setAction("idle00");
				}
				break;	
			case STATE.IS_ENTERING:
				// Waits for the jump animation to end before planning. An empty path sends the
				// guarder straight back to idle.
				if (m_isEndJump == true)
				{
					m_isEndJump		= false;
					
					findPath();	
					
					if (iPath.Count > 0)
					{
						state = STATE.IS_MOVING;
						
						target_cp 		= iPath[0];
						vdirect			= findDirection(target_cp);
						iPath.RemoveAt(0);
	                    setAction(ConvertAnimName("move"));
						
						GameRuns.GetRuns().setWarningtimer(4.0f);
					}
					else
					{
						state = STATE.IS_IDLE_INIT;
						setAction("idle00");
					}

				}
				break;
			case STATE.IS_MOVING:
				// The guarder arrives when it is within 6 units of the target or when the distance
				// starts to grow, which catches an overshoot. It then snaps exactly onto the
				// target.
				float backupLen = GMath.Instance.GetLength(np.x, np.y, target_cp.x, target_cp.y);
				
				np.x += vdirect.x * etime * speed;
				np.y -= vdirect.y * etime * speed;
				
				float currentLen 	= GMath.Instance.GetLength(np.x, np.y, target_cp.x, target_cp.y);
				if (currentLen < 6.0f || currentLen > backupLen)
				{
					np				= target_cp;
					if (iPath.Count == 0)
					{
						state = STATE.IS_IDLE_INIT;
						
						setAction("idle00");
						// Backup spots are recalculated from the new resting position.
						calcBackupPosition();
					}
					else
					{
						target_cp 		= iPath[0];
						vdirect			= findDirection(target_cp);
						iPath.RemoveAt(0);
		                setAction(ConvertAnimName("move"));
					}
				}
				break;
		}
		
		// update
		transform.localPosition = np;
		
		return 0;
	}
	
	/// <summary>
	/// Computes two tile-centred spots, two tiles left and right and one tile lower in y. For
	/// example, size 64 at (300, -100) gives backupL (160, -160) and backupR (416, -160).
	/// </summary>
	void calcBackupPosition()
	{
		int size 	= GStage.Instance.GetTileWidth();
		int midsize = size / 2;
		
		backupL.x = transform.localPosition.x - size * 2;
		backupL.y = transform.localPosition.y - size;
		
		backupR.x = transform.localPosition.x + size * 2;
		backupR.y = transform.localPosition.y - size;
		
		backupL.x = (int)(backupL.x / size) * size + midsize;
		backupL.y = Mathf.FloorToInt(backupL.y / size) * size + midsize;
		backupR.x = (int)(backupR.x / size) * size + midsize;
		backupR.y = Mathf.FloorToInt(backupR.y / size) * size + midsize;
	}
	
	public void initialize_position(Vector2 pos)
	{
		state = STATE.IS_IDLE_INIT;
		Define.Instance.setPosition(transform, pos.x, pos.y);
		setAction("idle00");
	}
	
	public override int setDamagePointWithPoint(int apoint)
	{
		// Hits are ignored unless the guarder is idle and alive. A negative amount is treated as
		// 2.
		if (state != STATE.IS_IDLE_INIT || chp <= 0.0f)
			return 0;

        if (m_damaged == 0.0f)
        {
            m_damaged = 1.0f;
            if (m_objDamaged.activeSelf == false)
            {
                m_objDamaged.SetActive(true);
            }
        }


        int ipoint = apoint;
        if (ipoint < 0)
            ipoint = 2;
		
		// 보호막 체크
		cbarrier	-= ipoint;
		
		int maind	= 0;
		// The barrier absorbs damage first, and any overflow reduces HP. For example, barrier 30
		// and a hit of 50 give chp -20, damageno +20, maind -20 and a barrier of 0.
		if (cbarrier < 0)
		{
			cbarrier	= -Mathf.Abs(cbarrier);
			runs.damageno += (int)Mathf.Abs(cbarrier);
			chp			+= cbarrier;
			
			maind	= (int)cbarrier;
			cbarrier	= 0.0f;
		}
		
		m_strBarrierPoint.text	= ((int)cbarrier).ToString() + " / " + mbarrier.Int;
		
		// 보호막 체크 끝
		
		if (m_objHolyGrace.gameObject.activeSelf == true)
		{
			// The Holy Grace alpha follows the remaining barrier fraction. getMaxBarrier also
			// rewrites mbarrier here.
			m_objHolyGrace.SetMeshColor(new Color(1.0f, 1.0f, 1.0f, cbarrier / getMaxBarrier()));
		}
		
		// Returns 1 on death and 0 otherwise.
		if (chp <= 0.0f)
		{
			runs.play_wave("herodie");
			setAction("die");
			m_hpGage.value = 0.0f;
			chp = 0.0f;
			
			runs.HideBalloonMsg();
			return 1;
		}
		

		m_timerBalloon	= 0.0f;
		string sBalloonName = "BalloonExt" + Random.Range(0, 6).ToString("D2");
		runs.ShowBalloonMsg(Localization.Get(sBalloonName));
		
		// cdmgp counts only HP loss. When it reaches half the max HP (truncated), it resets and
		// the guarder jumps away. A hit fully absorbed by the barrier leaves the guarder idle.
		if (maind < 0)
			cdmgp		+= Mathf.Abs(maind);
        if (Mathf.Abs(cdmgp) >= (int)((getMaxHP() / 2.0f)))
        {
            cdmgp = 0.0f;
			runs.setPontentialPower();
            state   =  STATE.IS_ENTERING;
            setAction("jump");
        }
        else if (maind != 0)
        {
            state   = STATE.IS_DAMAGED;
            setAction("damage");
        }

        if (m_damageTimer == 0.0f)
        {
			m_damageTimer			= 0.2f;			
        }
		
        m_hpGage.value      = chp / mhp;
		return 0;
	}
	
	public override int setDamagePoint(GClient atk)
	{
		return setDamagePointWithPoint((int)atk.atkp);
	}
	
	/// <summary>
	/// Refills HP and barrier and clears the accumulated damage. It does not change state or
	/// position.
	/// </summary>
	public override void resetChar()
	{
		chp 	= getMaxHP();
		cbarrier = getMaxBarrier();
		m_strBarrierPoint.text	= ((int)cbarrier).ToString() + " / " + mbarrier.Int;
		life 	= 0;
		cdmgp	= 0.0f;
	}
	
	/// <summary>
	/// Every action change also reapplies the facing flip.
	/// </summary>
	public override void setAction(string iaction)
	{
		base.setAction (iaction);
		
        flipAnimation();
	}

    public override void userTriggerEvent(UserTriggerEvent evt)
    {
        if (evt.tag == "EndJump")
        {
			m_isEndJump	= true;
        }
		else if (evt.tag == "EndDamage")
        {
			m_isEndDamage	= true;
        }
        else if (evt.tag == "EndDown")
        {
			m_isEndDown	= true;
        }
    }
	
	public static List<iStat> _BaseInfo = null;
	public static List<iStat> _HolyGrace = null;
	public static List<iStat> _HolyForce = null;
	public static List<iStat> _PotenPower = null;
	public static List<iStat> _ReviveTime = null;
	/// <summary>
	/// Loads the tables once, guarded by _BaseInfo being null. The decrypted CSV grid is indexed
	/// [column, row], and rows run from index 2 up to GetUpperBound(1) - 2.
	/// </summary>
	public static void ReadInformation()
	{
		if (_BaseInfo == null)
		{
			int i = 0;
			_BaseInfo	= new List<iStat>();
			_HolyGrace	= new List<iStat>();
			_HolyForce	= new List<iStat>();
			_PotenPower	= new List<iStat>();
			_ReviveTime	= new List<iStat>();
			
			TextAsset binAsset = Resources.Load("Data/hero01skill") as TextAsset;
			string[,] iData = CSVReader.SplitCsvGrid(PushEncryptor.Decrypt(binAsset.text));
			
			int max = iData.GetUpperBound(1) - 1;
			for (i = 2; i < max; i++)
			{
				// Each table gets a row only when its key column is filled, so tables can differ
				// in length. Level lookups index these lists directly.
				if (iData[1, i] != null && iData[1, i].Length > 0)
				{
					iStat val	= new iStat();
					val.lv		= int.Parse(iData[0, i]);
					val.hp		= int.Parse(iData[1, i]);
					val.att		= int.Parse(iData[2, i]);
					val.cost	= int.Parse(iData[3, i]);
					_BaseInfo.Add(val);
				}
				
				if (iData[6, i] != null && iData[6, i].Length > 0)
				{
					iStat val	= new iStat();
					val.lv		= int.Parse(iData[0, i]);
					val.att		= int.Parse(iData[6, i]);
					val.cost	= int.Parse(iData[8, i]);
					_HolyGrace.Add(val);
				}
				if (iData[11, i] != null && iData[11, i].Length > 0)
				{
					iStat val	= new iStat();
					val.lv		= int.Parse(iData[0, i]);
					// Fractional values are stored multiplied by 100 and rounded, so 0.35 becomes
					// 35.
					val.att		= Mathf.RoundToInt(float.Parse(iData[11, i]) * 100.0f);
					val.cost	= int.Parse(iData[12, i]);
					_HolyForce.Add(val);
				}
				
				if (iData[16, i] != null && iData[16, i].Length > 0)
				{
					iStat val	= new iStat();
					val.lv		= int.Parse(iData[0, i]);
					val.att		= Mathf.RoundToInt(float.Parse(iData[16, i]) * 100.0f);
					val.cooltime= int.Parse(iData[17, i]);
					val.keeptime= int.Parse(iData[18, i]);
					val.cost	= int.Parse(iData[19, i]);
					_PotenPower.Add(val);
				}
				
				if (iData[21, i] != null && iData[21, i].Length > 0)
				{
					iStat val	= new iStat();
					val.lv		= int.Parse(iData[0, i]);
					val.keeptime= int.Parse(iData[21, i]);
					val.cost	= int.Parse(iData[22, i]);
					_ReviveTime.Add(val);
				}				
				
			}
			iData	= null;
		}
	}
}
