/*
 * Drives one hero unit, which is either the touch-controlled player or an AI copy of it when
 * marked as a clone. ReadInformation fills static per-level stat tables from a decrypted CSV
 * resource. It must run before Start or create_client, because both index those tables. Each
 * frame, Update gates on game state and calls step. For a clone, step hands control to do_ai. For
 * the player, it runs frame_move (clone spawning, drag movement, HP regeneration), advances skill
 * cooldowns and then runs a state machine. Animation trigger events set the flags that this state
 * machine consumes, through userTriggerEvent. setAction maps animation names back to states.
 * findDirection picks one of eight facings and recomputes the clone and backup points that the
 * clones follow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml.Serialization;


public class GPlayer : GClient
{
	/// <summary>
	/// Lifetime in seconds of a clone: do_ai adds each frame's delta to clonetime and destroys the
	/// clone once this is exceeded.
	/// </summary>
	private const float MAX_BUNSINTIME = 18f;
	/// <summary>
	/// Static, so it is shared by the player and every clone; while false, Update and toucheBegan
	/// return at once, freezing all of them.
	/// </summary>
	public static bool _isEnableMove = true;
	/// <summary>
	/// Per-level stat tables filled once by ReadInformation and indexed with the GameDefine level
	/// values; they are shared by every instance, clones included.
	/// </summary>
	public static List<iStat> _BaseInfo;
	public static List<iStat> _Tornado;
	public static List<iStat> _MagicStick;
	public static List<iStat> _Bunsin;
	public static List<iStat> _MoveSpeed;
	public static List<iStat> _SkillCoolTime;

	/// <summary>
	/// When true, the player's normal attack still goes through didAttackEnemys, but with atkp
	/// forced to zero.
	/// </summary>
	public bool	disableNormalAtk = false;
	/// <summary>
	/// Number of clones to spawn on the next frame_move; step's state 5 sets it from the _Bunsin
	/// count, and frame_move resets it to 0 after spawning.
	/// </summary>
	public int doCloneCreate = 0;
    public GameObject m_camera;
    public GameObject potential;
	public UISlider m_hpGage;
	public GameObject m_objDamaged;
	public GameObject m_shadow;
	public UISprite	m_portrait;
	public UILabel	m_strReviveTime;
	/// <summary>
	/// Static counter shared by the player and the clones; its parity chooses the two flags passed
	/// for hits in states 4 and 6 of step.
	/// </summary>
	private static int atkCount;
	/// <summary>
	/// Five points around the player, recomputed by findClonePosition on every facing change of the
	/// player; a clone reads slot idnr - 5.
	/// </summary>
	private Vector3[] clonePos = new Vector3[5];
    /// <summary>
    /// cooltime holds elapsed seconds per skill and coolmaxs the reduced maximum; index 0 is
    /// tornado, 1 magic stick, 2 Bunsin, matching create_client.
    /// </summary>
    private float[] cooltime = new float[3];
    private float[] coolmaxs = new float[3];
	private float clonetime = 0f;
	private GameRuns runs;
	
	/// <summary>
	/// 0 means no pending hit, 1 is set by "StartAttack" and 2 by "StartLastAttack"; a value of 2
	/// makes the hit use cdmgp = -1. It is cleared after the hit is applied and on every setAction.
	/// </summary>
	private int	m_isStartAttack = 0;
    private bool m_isEndAttack = false;
    private bool m_isEndDamage = false;
	/// <summary>
	/// Initial local y of the main camera, captured in Start; it shifts the vertical camera limits
	/// in Update.
	/// </summary>
	private float m_cameraFactorY;
    private bool moveEnable;
    private Vector3 m_touchPosition = new Vector3();
    /// <summary>
    /// World-space drag destination; frame_move walks toward it while moveEnable is set.
    /// </summary>
    private Vector3 m_touchWorldPosition = new Vector3();
    private float m_timerTouch = 0;
    /// <summary>
    /// realtimeSinceStartup at the touch start; a value of 0 means no release is pending, so Update
    /// handles each release once.
    /// </summary>
    private float m_touchbeginTime = 0;
    /// <summary>
    /// Direction from the player to the first touch point, used as the reference axis for the
    /// gesture angles.
    /// </summary>
    private Vector3 m_touchPositionDirection = new Vector3();
    private bool m_isEndSkill = false;
    /// <summary>
    /// Screen positions sampled during a press and tested by checkTouchIsRotation for a circular
    /// gesture; the first entry is the touch start.
    /// </summary>
    private List<Vector3> touchmoves = new List<Vector3>();
    private bool clone = false;
    private Mat22 mat22 = new Mat22();
    /// <summary>
    /// Accumulates idle time so that step searches for enemies only every 0.4 seconds.
    /// </summary>
    private float m_timer_search = 0;
	
	public GPlayer()
	{
	}
	
	/// <summary>
	/// Builds the six stat tables once; the null check on _BaseInfo makes later calls no-ops. Each
	/// section is added only when its first cell in the row is non-empty, so the lists can differ
	/// in length. A list index is the position of the entry, not the lv field. int.Parse throws on
	/// a non-numeric cell in a section that is present.
	/// </summary>
	public static void ReadInformation()
	{
		iStat inf;

		if( _BaseInfo != null )
			return;

		_BaseInfo = new List<iStat>();
		_Tornado = new List<iStat>();
		_MagicStick = new List<iStat>();
		_Bunsin = new List<iStat>();
		_MoveSpeed = new List<iStat>();
		_SkillCoolTime = new List<iStat>();
		
		//Set up the reference.
		TextAsset textAsset = (TextAsset)Resources.Load("Data/hero00skill");
		// The asset text is decrypted before CSV parsing. The grid is indexed [column,row], so the
		// loop below walks rows.
		string[,] grid = CSVReader.SplitCsvGrid( PushEncryptor.Decrypt( textAsset.text ) );
		int lastColumns, i;
		// Rows run from 2 up to two before the upper bound; for example, an upper bound of 12
		// reads rows 2 through 10.
		lastColumns = grid.GetUpperBound(1) - 1;
		
		for( i = 2; i < lastColumns; i++ ){
			if( grid[1,i] != null && grid[1,i].Length > 0 ){
				inf = new iStat();
				inf.lv		= int.Parse(grid[0,i]);	// 레벨
				inf.att		= int.Parse(grid[1,i]);	// 공격력
				inf.hp		= int.Parse(grid[2,i]); // 체력
				inf.range	= int.Parse(grid[3,i]);	// 사거리
				inf.cost	= int.Parse(grid[4,i]);	// 레벨업에 필요한 가격
				_BaseInfo.Add( inf );	
			}
			if( grid[6,i] != null && grid[6,i].Length > 0 ){
				inf = new iStat();
				inf.lv		= int.Parse(grid[0,i]);	// 레벨
				inf.att		= int.Parse(grid[6,i]);	// 폭풍회오리공격력
				inf.cooltime= int.Parse(grid[7,i]);	// 폭풍회오리 쿨타임
				inf.cost	= int.Parse(grid[8,i]);	// 레벨업에 필요한 가격
				_Tornado.Add( inf );
			}
			if( grid[11,i] != null && grid[11,i].Length > 0 ){
				inf = new iStat();
				inf.lv		= int.Parse(grid[0,i]);	// 레벨
				inf.att		= int.Parse(grid[11,i]);	// 마법지팡이 공격력
				inf.cooltime= int.Parse(grid[12,i]);// 마법지팡이 쿨타임
				inf.cost	= int.Parse(grid[13,i]);	// 레벨업에 필요한 가격
				_MagicStick.Add( inf );
			}
			if( grid[16,i] != null && grid[16,i].Length > 0 ){
				inf = new iStat();
				inf.lv		= int.Parse(grid[0,i]);	// 레벨
				inf.count	= int.Parse(grid[16,i]);
				inf.att		= int.Parse(grid[17,i]);	// 분신 공격력
				inf.cooltime= int.Parse(grid[18,i]);// 분신 쿨타임
				inf.keeptime= int.Parse(grid[19,i]);// 시간
				inf.cost	= int.Parse(grid[20,i]);	// 레벨업에 필요한 가격
				_Bunsin.Add( inf );
			}
			if( grid[22,i] != null && grid[22,i].Length > 0 ){
				inf = new iStat();
				inf.lv		= int.Parse(grid[0,i]);	// 레벨
				inf.att		= int.Parse(grid[22,i]);	// 이동속도
				inf.cost	= int.Parse(grid[23,i]);	// 레벨업에 필요한 가격
				_MoveSpeed.Add( inf );
			}
			
			if( grid[25,i] != null && grid[25,i].Length > 0 ){
				inf = new iStat();
				inf.lv		= int.Parse(grid[0,i]);	// 레벨
				inf.cooltime= int.Parse(grid[25,i]);	// 스킬 쿨타임
				inf.cost	= int.Parse(grid[26,i]);	// 레벨업에 필요한 가격
				_SkillCoolTime.Add( inf );
			}
		}
		
		grid = null;
	}

	private void Awake()
	{
		// Animation events reach userTriggerEvent, which sets the flags that step and do_ai
		// consume.
		mAnim.RegisterUserTriggerDelegate(userTriggerEvent);
		runs = GameRuns.GetRuns();
	}

	private void Start()
	{
		// Stats come from the _BaseInfo row at the hero grade level. A range of 40 or less is
		// raised to 50: for example, 30 becomes 50, while 41 stays 41.
		rangeNorm = _BaseInfo[ GameDefine.Define._Hero0GradeLv ].range;
		attPower = atkp = _BaseInfo[ GameDefine.Define._Hero0GradeLv ].att;
		chp = mhp = _BaseInfo[ GameDefine.Define._Hero0GradeLv ].hp;
		speed = 0f;
		if(rangeNorm <= 40){
			rangeNorm = 50f;
		}
		m_cameraFactorY = runs.m_mainCamera.transform.localPosition.y;
	}

    private void OnEnable()
    {
        touchmoves.Clear();
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
	
	public void SetClone(bool isClone)
	{
        clone = isClone;
	}
	
	public bool GetClone()
	{
		return clone;	
	}
	
	/// <summary>
	/// After base creation, faces down by aiming 50 units below, then computes each skill's
	/// cooldown maximum reduced by the percent in _SkillCoolTime. Example: a tornado cooldown of 20
	/// with a reduction of 15 gives 20 - round(3) = 17. Spawned clones also pass through here.
	/// </summary>
	public override void create_client( string path, int idx, int xp, int yp  )
	{
		base.create_client( path, idx, xp, yp );
		mAnim.SetMeshColor(Color.white);
		findDirection( new Vector2( transform.localPosition.x, transform.localPosition.y - 50f ) );
		float ss = _SkillCoolTime[GameDefine.Define._Hero0CoolTimeLv].cooltime;
		float v1 = _Tornado[GameDefine.Define._Hero0TornadoLv].cooltime;
		float v2 = _MagicStick[GameDefine.Define._Hero0MagicStickLv].cooltime;
		float v3 = _Bunsin[GameDefine.Define._Hero0BunsinLv].cooltime;
		coolmaxs[0] = ( v1 - (Mathf.RoundToInt( v1 * (ss * 0.01f ))) );
		coolmaxs[1] = ( v2 - (Mathf.RoundToInt( v2 * (ss * 0.01f ))) );
		coolmaxs[2] = ( v3 - (Mathf.RoundToInt( v3 * (ss * 0.01f ))) );
	}
	
	
	/// <summary>
	/// Turning movement off also resets the hold timer, so the next hold waits a full 0.2 seconds
	/// before retargeting.
	/// </summary>
	public void SetMoveEnable( bool isMove )
    {
        moveEnable = isMove;
        if (isMove == false) m_timerTouch = 0;
    }

	/// <summary>
	/// Clones skip tinting, camera and input, but still step and animate.
	/// </summary>
	private void Update()
	{
		if( runs.gamestate != GameRuns.EState.ST_RUNNING && runs.gamestate != GameRuns.EState.ST_TUTORIAL )
			return;
		
		if( !_isEnableMove )
			return;

		Vector3 pos = transform.localPosition;
		step();

		if( !clone ){
			// m_damageTimer is set to 0.2 by setDamagePointWithPoint. While it is positive, the
			// mesh is tinted red; once it has expired, a mesh whose blue channel is below 0.5 is
			// restored to white.
			m_damageTimer -= Time.deltaTime;
			if( m_damageTimer <= 0f ){
				m_damageTimer = 0f;
			}
			if(m_damageTimer > 0){
				if ( mAnim.mMeshColor.b >= 1 ){
					mAnim.SetMeshColor(new Color(1, 0.4f, 0.4f));
				}
			}else if ( mAnim.mMeshColor.b < 0.5f ){//피격, 후 원위치
				mAnim.SetMeshColor(Color.white);
			}
			
			// 카메라 처리
			Vector3 CameraPos = m_camera.transform.localPosition;
			if( pos.x < 515f ){
				CameraPos.x = 515f - pos.x;
			}else if( pos.x > 1525f ){
				CameraPos.x = 1525f - pos.x;
			}
			
			if( pos.y > -(436f + m_cameraFactorY) ){ CameraPos.y = -(436f + m_cameraFactorY) - pos.y; }
			else if( pos.y < -(1140f + m_cameraFactorY) ) { 
				CameraPos.y = -(1140f + m_cameraFactorY) - pos.y;
			}
			m_camera.transform.localPosition = CameraPos;
			
			if (chp > 0)
	        {
	            // The IsPressed branch starts a touch through toucheBegan, the IsPress branch
	            // handles a held press, and the last branch handles the release; touches on
	            // buttons are ignored.
	            if ( InputHelper.IsPressed ){
	                if( isCheckButtonClick() == false ){ toucheBegan(); }
	            }else if ( InputHelper.IsPress ){
	                if( isCheckButtonClick() == false && moveEnable ){
	                    m_timerTouch += Time.deltaTime;
	                    // Every 0.2 seconds of holding, the drag destination and facing are
	                    // refreshed from the current touch.
	                    if (m_timerTouch > 0.2f) {
	                        m_timerTouch = 0;
	                        m_touchPosition = InputHelper.TouchPos;
	                        m_touchWorldPosition = runs.m_mainCamera.ScreenToWorldPoint( m_touchPosition );
	                        findDirection( m_touchWorldPosition );
	                        if (state != 4)  setAction(ConvertAnimName("move"));
	                    }
	                }

	                // Samples are recorded only after toucheBegan has seeded the list, outside the
	                // tornado, and within 0.8 seconds of the touch start.
	                if( touchmoves.Count > 0 && state != 4 && ( Time.realtimeSinceStartup - m_touchbeginTime ) < 0.8f )
	                    touchmoves.Add( InputHelper.TouchPos );
	            }else if( m_touchbeginTime > 0f && !InputHelper.IsPress ){
	                // A quick stroke of more than 10 samples within 0.6 seconds is tested as a
	                // circle; a match fires skill 0 inside checkTouchIsRotation and stops the
	                // drag.
	                if( touchmoves.Count > 10 && Time.realtimeSinceStartup - m_touchbeginTime <= 0.6f ){
	                    if( checkTouchIsRotation() == true ){
	                        m_timerTouch = 0;
	                        moveEnable = false;
	                    }
	                }
	                
	                // Shows the move marker at the drag destination when walking without a target.
	                if( moveEnable == true && targets == null ){
	                    runs.m_movepoint.transform.localPosition = m_touchWorldPosition;
	                    runs.m_movepoint.SetActive(true);
	                    GObject.SetObjectZPosition(runs.m_movepoint);
	                }
					m_touchbeginTime = 0f;
	            }
	        }
		}

		UpdateActionAnim();
    }

    /// <summary>
    /// Returns, in degrees, the angle between sample idx (converted to world space relative to the
    /// player) and the initial touch direction; an out-of-range index gives 0.
    /// </summary>
    private float getTouchmovesAngle( int idx ){
		if( idx < touchmoves.Count ){
			Vector3 v = runs.m_mainCamera.ScreenToWorldPoint( touchmoves[idx] );
			float a = GMath.Instance.GetAngleCGPoints( v - transform.localPosition, m_touchPositionDirection );
			return GMath.Instance.ToDegree( a );
		}
		return 0f;
	}
	// 플레이어가 돌리는 정도이동하는 경우 true
	private bool checkTouchIsRotation(){
		// Gestures are rejected in states above EState.ATK, so a skill in progress cannot be
		// interrupted by one.
		if( state > EState.ATK )
			return false;
		
		if( touchmoves.Count < 10 )
			return false;
		
		int startDirection = 0;
		float lastDir;
		float midDir;
		float endDir;
		
		lastDir = getTouchmovesAngle(0);
		midDir = getTouchmovesAngle(1);
		endDir = getTouchmovesAngle(touchmoves.Count - 1);
		
		// The first two samples fix the sweep direction: 0 when the angle rises, 1 when it falls.
		if( lastDir > midDir )
			startDirection = 1;
		
		// The last sample must not fall back past the first against the sweep, with 0.1 degree of
		// tolerance.
		if( startDirection == 0 ){
			if (endDir + 0.1f < lastDir)
				return false;
		}else{
			if (endDir > lastDir + 0.1f)
				return false;
		}
		int cnt = 0;
		// Consecutive angles must keep moving in the sweep direction; one reversal is tolerated, a
		// second rejects the gesture.
		for( int i = 2 ; i < touchmoves.Count ; i ++ ){
			float chkDir = getTouchmovesAngle(i);
			if( startDirection == 0 ){
				if( chkDir < midDir ){
					if( ++cnt > 1 )
						return false;
					
				}
			}else{
				if( chkDir > midDir ){
					if( ++cnt > 1 )
						return false;	
				}	
			}
			midDir = chkDir;
		}
		
		float startDirP, endDirP;
		startDirP = getTouchmovesAngle(0);
		endDirP = getTouchmovesAngle(touchmoves.Count - 1);
		// Compares the absolute angles of the first and last samples; a difference above 80
		// degrees rejects the gesture.
		float subDirP = Mathf.Abs(startDirP) - Mathf.Abs(endDirP);
        if (Mathf.Abs(subDirP) > 80)
        {
            return false;
        }
        // Fires the rotation skill (state 6) before reporting success, so the caller only has to
        // stop the drag.
        activeSkill(0);
        return true;
	}

    /// <summary>
    /// Reports true when the touch hits a gold mob, the pause button or any of the three skill
    /// buttons, using a ray from UI camera 0, so that such touches do not move or retarget the
    /// player.
    /// </summary>
    private bool isCheckButtonClick()
    {
        if (GGoldMob.isTouch())
            return true;
        RaycastHit hit;
        Ray ray = runs.m_camera[0].ScreenPointToRay(InputHelper.TouchPos);

        if (runs.m_BtnPause.collider.Raycast(ray, out hit, 100000.0f)) return true;
        for (int i = 0; i < 3; i++)
        {
            if (runs.m_BtnSkill[i].collider.Raycast(ray, out hit, 100000.0f))
                return true;
        }
        return false;
    }

    private void toucheBegan()
    {
        if( runs.gamestate != GameRuns.EState.ST_RUNNING && runs.gamestate != GameRuns.EState.ST_TUTORIAL )
            return;
        
        if( !_isEnableMove )
            return;
        
        // States 5 and above (clone creation, rotation, damage recovery) ignore new touches.
        if( state >= 5 )
            return;
        
        m_touchPosition = InputHelper.TouchPos;
        m_touchWorldPosition = runs.m_mainCamera.ScreenToWorldPoint( m_touchPosition );
        m_touchbeginTime = Time.realtimeSinceStartup;
        m_touchPositionDirection = m_touchWorldPosition - transform.localPosition;
        touchmoves.Clear();
        touchmoves.Add(m_touchPosition);
        
        // In states below 3, the first Mob whose collider is under the touch becomes the
        // selection; the focus marker is scaled 1.5 for kind 20 and above.
        if( state < 3 ){
            RaycastHit hit;
            Ray ray = runs.m_mainCamera.ScreenPointToRay(InputHelper.TouchPos);
            GameObject[] gObj = GameObject.FindGameObjectsWithTag("Mob");
            GEnemy selected = null;
            for(int i = 0; i < gObj.Length; i ++ ){
                GEnemy go = gObj[i].GetComponent<GEnemy>();
                if (go.collider.Raycast(ray, out hit, 100000.0f))
                {
                    selected = go;
                    runs.m_attackFocus.gameObject.SetActive(true);
                    float ss = 1.0f;
                    if( selected.kind >= 20 ) ss = 1.5f;
                    runs.m_attackFocus.transform.localScale = new Vector3(ss, ss, 1.0f);
                    break;
                }
            }
            
            // A newly selected target switches to idle, so step's state 0 then decides between
            // attacking and pathing. A touch on empty ground drops the target and walks toward the
            // touch point.
            if( selected != null && state != 4 ){
                if( targets != selected ){
                    targets = selected;
                    setAction(ConvertAnimName("idle"));
                }
            }else{
                targets = null;
                findDirection( runs.m_mainCamera.ScreenToWorldPoint(InputHelper.TouchPos) );
                if( state != 4 )
				    setAction(ConvertAnimName("move"));

				moveEnable = true;
            }
        }else if( state == 4 ){
            findDirection(runs.m_mainCamera.ScreenToWorldPoint(InputHelper.TouchPos));
            moveEnable = true;
        }
    }

    /// <summary>
    /// Picks the nearest Mob within 200 units and switches to EState.ATK; targets is cleared first,
    /// so it stays null when none qualifies.
    /// </summary>
    private void findEnemyInArea()
    {
        targets = null;
        float rs = 10000.0f;

        GameObject[] gObj = GameObject.FindGameObjectsWithTag("Mob");
        foreach (GameObject g in gObj)
        {
            GEnemy go = g.GetComponent<GEnemy>();
            float ds = GMath.Instance.GetLength(transform.localPosition.x,transform.localPosition.y, go.transform.localPosition.x,go.transform.localPosition.y);
            if (ds < 200 && ds < rs)
            {
                targets = go;
                rs = ds;
            }
        }

        if (targets != null)
        {
            state = EState.ATK;
        }
    }

    /// <summary>
    /// Rotates dir with Mat22 values 2.6, 1.6, 0.6, -0.4 and -1.4, one per slot, and places each
    /// point 80 units from the player.
    /// </summary>
    private void findClonePosition( Vector2 dir )
	{
		Vector3 pos = transform.localPosition;
		float rot = 2.6f;
		for (int i = 0; i < 5; i++)
		{
			Mat22 m = new Mat22();
			m.Set(rot);
			Vector2 v = GMath.Instance.Mul2d(m, dir);
			v *= 80f;
			clonePos[i] = new Vector3(pos.x + v.x, pos.y + v.y, pos.z);
			rot--;
		}
    }

    private float getCurSpeed(){
        // Start sets speed to 0, so in practice this is the move-speed table value.
        return speed + _MoveSpeed[GameDefine.Define._Hero0MoveSpeedLv].att;
	}
	
	// 복사본의 위치를 얻어온다.
	public Vector3 getClonePos(int index)
	{
		return clonePos[index];	
	}
	
	/// <summary>
	/// Clone AI: returns 1 after destroying itself and 0 otherwise. Movement is written back to
	/// transform only at the end of the method.
	/// </summary>
	private int do_ai(){
		float et = Time.deltaTime;
		Vector3 pos = transform.localPosition;
		clonetime += et;
		// Clones are created with idnr 5 + slot, so this recovers the slot index; it is clamped at
		// 0.
		int doidnr = idnr - 5;
		if( doidnr < 0 )
			doidnr = 0;
		Vector3 copyPos = runs.player.getClonePos( doidnr );
        // On expiry the clone plays an effect, sets life to -1 and destroys itself in the same
        // frame.
        if ( clonetime > MAX_BUNSINTIME ){
			runs.addAnimateEffect("Die_smalll", EF_ANIMATE, pos, "die");
			life = -1f;
			UnityEngine.Object.Destroy(gameObject);
			return 1;
		}
		
		// 복사인 위치에 근접하면 Stop
		switch( state ){
		case 0:	// 대기
            // An enemy within 200 units takes priority; otherwise the clone paths to its slot when
            // more than 5 units away, or else copies the player's facing.
            findEnemyInArea();
            if (targets != null)
                break;
            Vector2 dist = new Vector2(copyPos.x - pos.x, copyPos.y - pos.y);
			if( dist.magnitude > 5 ){
				findPath(copyPos);
				if( listPath.Count > 0 ){
					target_cp = listPath[0];
					listPath.RemoveAt(0);
					state = 1;
					vdirect = base.findDirection(target_cp);
					setAction(ConvertAnimName("move"));
				}
			}else if ( runs.player.direction != direction )
			{
				direction = runs.player.direction;
				setAction(ConvertAnimName("idle"));
			}
			break;
		case 1:	// 이동중
            if (targets != null)
                break;
			// Speed is multiplied by potentialpower only when that value is non-zero.
			float speed = this.speed + _MoveSpeed[GameDefine.Define._Hero0MoveSpeedLv].att;
			if( runs.potentialpower != 0f )
			{
				speed *= runs.potentialpower;
			}
			float ocdm = GMath.Instance.GetLength(pos.x, pos.y, target_cp.x, target_cp.y);
			pos.x += vdirect.x * speed * et;
			pos.y -= vdirect.y * speed * et;
			float npos = GMath.Instance.GetLength(pos.x, pos.y, target_cp.x, target_cp.y);
            // A waypoint counts as reached within 2 units, or when the step overshot it (the
            // distance grew).
            if ( npos < 2f || npos > ocdm )
			{
                pos = target_cp;
                findEnemyInArea();
				if( state != EState.ATK /*전투*/)
				{
					// 대상자에 가장 근접한 위치에 도착
					if( listPath.Count < 1 ){
						state = 0;
						setAction(ConvertAnimName("idle"));
						break;
					}
					Vector2 lv = listPath[listPath.Count-1];
					
					float ss = GMath.Instance.GetLength(copyPos.x, copyPos.y, lv.x, lv.y);
					int _tw = GStage.Instance.GetTileWidth();
					// If the path ends a tile plus 10 or more from the slot (the player has
					// moved), the clone goes back to state 0 to repath.
					if( ss >= _tw + 10 ){
						state = 0;
						break;
					}

					target_cp = listPath[0];
					listPath.RemoveAt(0);
					vdirect = base.findDirection(target_cp);
					setAction(ConvertAnimName("move"));
				}
			}
			break;
		case EState.ATK:	// 전투
			if( targets != null )
			{
                listPath.Clear();
				float rg = GMath.Instance.GetLength(targets.transform.localPosition.x, targets.transform.localPosition.y, pos.x, pos.y);
				// Distances are truncated to int before comparing against range + 8. In range the
				// clone attacks (state 4); otherwise it paths toward the target in state 3.
				if( (int)rg <= (int)rangeNorm + 8 ){
					state = 4;
					base.findDirection( targets.transform.localPosition );
					setAction(ConvertAnimName("attack"));
				}else{
					findPath(targets.transform.localPosition);
					if( listPath.Count > 0 ){
						target_cp = listPath[0];
						listPath.RemoveAt(0);
						state = 3;
						vdirect = base.findDirection(target_cp);
						setAction(ConvertAnimName("move"));
					}
				}
			}else{
				setAction(ConvertAnimName("idle"));
				state = 0;
			}
			break;
		case 3:	// 이동중
			if( targets != null )
			{
				float trg = GMath.Instance.GetLength( pos.x, pos.y,
				                                    targets.transform.localPosition.x , targets.transform.localPosition.y);
				if( (int)trg <= (int)rangeNorm + 8 ){
					state = 4;
					base.findDirection( targets.transform.localPosition );
					setAction(ConvertAnimName("attack"));
				}else{
					float tspeed = this.speed + _MoveSpeed[ GameDefine.Define._Hero0MoveSpeedLv ].att;
					if( runs.potentialpower != 0f ){
						tspeed *= runs.potentialpower;
					}
					float tocdm = GMath.Instance.GetLength(pos.x, pos.y, target_cp.x, target_cp.y);
					pos.x += vdirect.x * tspeed * et;
					pos.y -= vdirect.y * tspeed * et;
					float tnpos = GMath.Instance.GetLength(pos.x, pos.y, target_cp.x, target_cp.y);
					// On reaching a waypoint, the clone repaths if the target has drifted a tile
					// plus 10 from the path's end; otherwise it takes the next waypoint.
					if( tnpos < 2f || tnpos > tocdm ){
						pos = target_cp;
						if( listPath.Count < 1 ){
							state = EState.ATK;
							setAction(ConvertAnimName("idle"));
							break;
						}
						Vector2 lp = listPath[listPath.Count-1];
						float tss = GMath.Instance.GetLength(targets.transform.localPosition.x, targets.transform.localPosition.y, lp.x, lp.y);
						int ttw = GStage.Instance.GetTileWidth();
						if( tss >= ttw + 10 ){
							findPath(targets.transform.localPosition);
						}else{
							target_cp = listPath[0];	
							listPath.RemoveAt(0);
						}
						vdirect = base.findDirection(target_cp);
						setAction(ConvertAnimName("move"));
					}
				}
			}else{
				setAction(ConvertAnimName("idle"));
				state = 0;
			}
			break;
		case 4:	// 전투
			if( m_isStartAttack > 0 ){
				// A hit fired by "StartLastAttack" is sent with cdmgp -1; cdmgp returns to 0 after
				// the hit.
				if( m_isStartAttack > 1 ) cdmgp = -1f;
				atkCount ++;
				// Clone damage is the base attack scaled by the Bunsin percent, then quartered.
				// Example: attack 100 at 30% gives 30 / 4 = 7.5.
				int atti = Mathf.RoundToInt( _BaseInfo[ GameDefine.Define._Hero0GradeLv ].att * (_Bunsin[ GameDefine.Define._Hero0BunsinLv ].att * 0.01f ));
				atkp = atti / 4f;
                if ( runs.potentialpower != 0f ){
					atkp = atkp * runs.potentialpower;
				}
		        runs.didAttackEnemys(this, true, true, true);
				cdmgp = 0f;
				m_isStartAttack = 0;
			}
			if( m_isEndAttack ){
				m_isEndAttack = false;
				setAction(ConvertAnimName("idle"));
				// 타겟을 체크
				if( targets == null ){
					state = 0;
					break;
				}
				state = EState.ATK;
			}
			break;
		}// switch
		
		transform.localPosition = pos;
        return 0;
	}
	
	// 부활한다.
	public void revival_step(){
        m_hpGage.value = 1;
		targets = null;
		chp = mhp;
		life = 0;
		state = 0;
		setAction("idle00");
		runs.play_wave("revival");
		mAnim.SetMeshColor(Color.white);
		runs.addAnimateEffect("Die_smalll", EF_ANIMATE, transform.localPosition, "die");
	}
	
	private void frame_move(float et){
		// Nothing moves or regenerates while dead (life below 0).
		if( life < 0 )
			return;
		Vector3 myPos = transform.localPosition;
		// Spawns the pending clones at the current clone slots; each gets idnr 5 + i, which do_ai
		// and setDamagePointWithPoint rely on.
		if( doCloneCreate > 0 ){
			for( int i = 0 ; i < doCloneCreate ; i ++){
				Vector3 vp = getClonePos(i);
				GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/Hero00Bunsin")) as GameObject;
				GPlayer pp = go.GetComponent<GPlayer>();
				pp.create_client( "clone", 5 + i, (int)vp.x, (int)vp.y );
				pp.SetClone(true);
			}
			doCloneCreate = 0;
		}
		
		
		// 드레그
		if( this.moveEnable ) {
            if ( targets == null || state == 4 )
            {
                Vector2 dist = new Vector2(myPos.x - m_touchWorldPosition.x, myPos.y - m_touchWorldPosition.y);
                // Movement stops within 20 units of the destination, ending the drag and idling
                // unless in the tornado.
                if( dist.magnitude > 20 ){
                    dist.Normalize();
                    float sx = dist.x * this.getCurSpeed() * et;
                    float sy = dist.y * this.getCurSpeed() * et;
                    myPos.x += (sx * -1);
                    myPos.y += (sy * -1);
                    // Clamps to the playfield bounds before the tile check.
                    if( myPos.x < 150f ) myPos.x = 150f;
                    if( myPos.x > 1915f ) myPos.x = 1915f;
                    if( myPos.y > -250f ) myPos.y = -250f;
                    if( myPos.y < -1423f ) myPos.y = -1423f;
			
                    int bx = (int)( myPos.x / GStage.Instance.GetTileWidth() );
                    int by = Mathf.FloorToInt( myPos.y / GStage.Instance.GetTileWidth() );
                    // A blocked tile (map value 1) cancels this frame's step; the return also
                    // skips the HP regeneration below.
                    if( GStage.Instance.GetMapValue(bx,by) == 1 )
                        return ;
				
                    // After the tornado's EndSkill event the player stays put, while state 4 still
                    // allows dragging.
                    bool tornadoEnded = ( state == 4 && m_isEndSkill );
                    if( state <= 4 && !tornadoEnded ){
                        int back_d = direction;
                        findDirection(m_touchWorldPosition);
                        if( back_d != direction && state != 4 ){ setAction(ConvertAnimName("move")); }
                        transform.localPosition = myPos;
                    }
                }
                else
                {
                    m_timerTouch = 0;
                    moveEnable = false;
                    if( state != 4 )
					    setAction(ConvertAnimName("idle"));
				}
			}
        }

        // 체력회수
        int oldchp = (int)chp;
        AutoRecoveryHP(et, 0.5f);
		// The gauge is refreshed only when the integer part of HP changes.
		if( oldchp != (int)chp )
		{
			m_hpGage.value = chp / mhp;
		}
	}//frame_move
	
	/// <summary>
	/// Returns readiness from 0 to 1; if the maximum is 0, the float division yields infinity or
	/// NaN rather than throwing.
	/// </summary>
	public float GetCooltimeValue( int ix )
	{
		return (cooltime[ix] / coolmaxs[ix]);
	}
	
	/// <summary>
	/// Drops a destroyed target while alive. States below the limit (4 for clones, EState.ATK for
	/// the player) go idle; higher states finish their animation.
	/// </summary>
	public override void CheckTargetDestroy( GEnemy enemy )
	{
		if( targets == enemy && chp > 0f )
		{
			targets = null;
			if( state < (( clone == true ) ? 4 : EState.ATK) ){
				state = 0;
				setAction(ConvertAnimName("idle"));			
			}
		}
	}
	
	/// <summary>
	/// Clones return do_ai's result. The player returns 0 and runs frame_move before the state
	/// machine.
	/// </summary>
	public int step(){
		float deltaTime = Time.deltaTime;
		if( clone ){
            return do_ai();
        }
        
        frame_move(deltaTime);
        
		Vector3 pos = transform.localPosition;
		// Once dead, the player stops after frame_move, so no cooldowns advance and no states are
		// handled.
		if( life < 0 )
			return 0;
		if( m_damaged > 0f ){
			m_damaged -= deltaTime;
			if( m_damaged <= 0f ){
				m_damaged = 0f;
			}
		}
		
		// Cooldowns advance only while running (not in the tutorial), only for unlocked skills
		// (level above 0), and are clamped to their maxima.
		if( runs.gamestate == GameRuns.EState.ST_RUNNING ){ 
			//-- unlock된 skill만 gauge ++ 시킨다.
			if(GameDefine.Define._Hero0TornadoLv > 0 )
			{
				cooltime[0] += deltaTime;
			}
			if( cooltime[0] > coolmaxs[0] )
				cooltime[0] = coolmaxs[0];
			if(GameDefine.Define._Hero0MagicStickLv > 0 )
			{
				cooltime[1] += deltaTime;
			}
			if( cooltime[1] > coolmaxs[1] )
				cooltime[1] = coolmaxs[1];
			if(GameDefine.Define._Hero0BunsinLv > 0 )
			{
				cooltime[2] += deltaTime;
			}
			if( cooltime[2] > coolmaxs[2] )
				cooltime[2] = coolmaxs[2];
		}
		
		switch( state ){
		// 대기
		case 0:
			// 대상적이 있으면
			if( targets != null ){	
				float rg = GMath.Instance.GetLength(targets.transform.localPosition, pos);
				// Distances are truncated to int; within range + 8 the player attacks, otherwise
				// it paths to the target in state 1.
				if( (int)rg <= (int)rangeNorm + 8 ){
					state = EState.ATK;
					base.findDirection( targets.transform.localPosition );
					setAction(ConvertAnimName("attack"));
				}else{
					findPath(targets.transform.localPosition);
					if( listPath.Count > 0 ){
						target_cp = listPath[0];
						listPath.RemoveAt(0);
						state = 1;
						vdirect = base.findDirection(target_cp);
						setAction(ConvertAnimName("move"));
					}
				}
			}else{
					m_timer_search += deltaTime;
					// Every 0.4 seconds, picks the nearest Mob within attack range plus one tile
					// width.
					if( m_timer_search >= 0.4f ){
						m_timer_search = 0;
						GameObject[] gObj = GameObject.FindGameObjectsWithTag("Mob");
						GEnemy selected = null;
						float dist = 100000f;
						foreach( GameObject g in gObj ){
							GEnemy go = g.GetComponent<GEnemy>();
							float ds = GMath.Instance.GetLength(transform.localPosition.x, transform.localPosition.y, go.transform.localPosition.x, go.transform.localPosition.y);
							if( ds < dist && ds <= rangeNorm + GStage.Instance.GetTileWidth() ){
								selected = go;
								dist = ds;
							}
						}
						if( selected != null ){
							targets = selected;								
						}
					}
			}
			break;
			
		// 이동
		case 1:
				if( targets != null ){ //타겟대상이 있다.
					float rg = GMath.Instance.GetLength(pos, targets.transform.localPosition);

					// Reaching range cancels any drag, so frame_move stops moving the player
					// during the attack.
					if( (int)rg <= (int)rangeNorm + 8 ){
						m_timerTouch = 0;
                        moveEnable = false;
						state = EState.ATK;
						base.findDirection( targets.transform.localPosition );
						setAction(ConvertAnimName("attack"));
					}else{
						float speed = this.speed + _MoveSpeed[ GameDefine.Define._Hero0MoveSpeedLv ].att;
                        if( runs.potentialpower != 0f ){
						    speed *= runs.potentialpower;
					    }
						float ocdm = GMath.Instance.GetLength(pos, target_cp);
						pos.x += vdirect.x * speed * deltaTime;
						pos.y -= vdirect.y * speed * deltaTime;
						float npos = GMath.Instance.GetLength(pos, target_cp);
                        if (npos < 2f || npos > ocdm )
						{
							pos = target_cp;
							// 타겟에 가장 근접한 위치에 도착
							if( listPath.Count < 1 ){
								state = 0;
                                setAction(ConvertAnimName("idle"));
								break;
							}
							Vector2 lp = listPath[listPath.Count-1];
							float ss = GMath.Instance.GetLength(targets.transform.localPosition, lp);
							int _tw = GStage.Instance.GetTileWidth();
							// If the path ends two tiles or more from the target, the player goes
							// idle and repaths next frame; beyond a tile plus 10, it heads
							// straight for the target and drops the path.
							if( ss >= _tw *2 ){
								state = 0;
								break;
							}

							if( ss > _tw + 10){
								target_cp = targets.transform.localPosition;
								listPath.Clear();
							}else{
								target_cp = listPath[0];
								listPath.RemoveAt(0);
							}
							vdirect = base.findDirection(target_cp);
							setAction(ConvertAnimName("move"));
						}
					}
				}
			break;
		// 공격 1차
		case EState.ATK:
			if( m_isStartAttack > 0 ){
				if( m_isStartAttack > 1 ) cdmgp = -1f;
				atkCount ++;
				// A normal hit is a quarter of base attack, multiplied by potentialpower when that
				// is non-zero.
				atkp = _BaseInfo[ GameDefine.Define._Hero0GradeLv ].att / 4f;
				if( runs.potentialpower != 0f ){
					atkp = atkp * runs.potentialpower;
				}
				if( disableNormalAtk )
					atkp = 0f;
		        runs.didAttackEnemys(this, true, true, true);
				cdmgp = 0f;
				m_isStartAttack = 0;
			}
			if( m_isEndAttack ){
				m_isEndAttack = false;
				setAction(ConvertAnimName("idle"));
			}
			break;
		case 3:	// 스킬공격
			if( m_isStartAttack > 0 ){
				if( m_isStartAttack > 1 ) cdmgp = -1f;
                m_isStartAttack = 0;
				atkCount ++;
				// A magic stick hit is a rounded quarter of its attack, applied within radius 187.
				atkp = Mathf.RoundToInt( _MagicStick[ GameDefine.Define._Hero0MagicStickLv ].att / 4f );
				if( runs.potentialpower != 0f ){
					atkp = atkp * runs.potentialpower;
				}
				// skill/atk00 효과
		        runs.didAttackEnemysToSkill(this, true, true, 187f, false);
				cdmgp = 0f;
			}
			if( m_isEndAttack ){
				m_isEndAttack = false;
				{ setAction(ConvertAnimName("idle")); }
			}
			break;
		case 4: // 이동 스킬
			if( m_isStartAttack > 0 ){
				if( m_isStartAttack > 1 ) cdmgp = -1f;
                m_isStartAttack = 0;
				atkCount ++;
				// Tornado damage is split into sixteenths; alternating hits pass true and false
				// flags by atkCount parity.
				atkp = Mathf.RoundToInt( _Tornado[ GameDefine.Define._Hero0TornadoLv ].att / 16f );
				if( runs.potentialpower != 0f ){
					atkp = atkp * runs.potentialpower;
				}
		        runs.didAttackEnemysToSkill(this, (atkCount%2 == 0) ? true :false, (atkCount%2 == 0) ? true :false, 59.5f, false);
				cdmgp = 0f;
			}
			if( m_isEndAttack ){
				m_isEndAttack = false;
				{ setAction(ConvertAnimName("idle")); }
			}
			break;
        case 5:// 복제체생성
            if (m_isStartAttack > 0) {
                m_isStartAttack = 0;
                // Only sets the count; frame_move spawns the clones on the next frame at the clone
                // slots, where effects are shown now.
                doCloneCreate = _Bunsin[GameDefine.Define._Hero0BunsinLv].count;
                for (int i = 0; i < doCloneCreate; i++)
                    runs.addAnimateEffect("Die_smalll", EF_ANIMATE, new Vector2(clonePos[i].x - 10.0f, clonePos[i].y - 40f), "die");
            } else if (m_isEndAttack)
            {
                m_isEndAttack = false;
                setAction(ConvertAnimName("idle"));
			}
			break;
		
		// 요격
		case 6:
			if( m_isStartAttack > 0 ){
				atkCount ++;
				if( m_isStartAttack > 1 ) cdmgp = -1f;
                m_isStartAttack = 0;
				// A rotation hit is base attack / 5 * 1.2 within 1.7 tiles; example: attack 100
				// gives 24.
				atkp = _BaseInfo[ GameDefine.Define._Hero0GradeLv ].att / 5f * 1.2f;
				if( runs.potentialpower != 0f ){
					atkp = atkp * runs.potentialpower;
				}
				float wr = GStage.Instance.GetTileWidth() * 1.7f;
		        runs.didAttackEnemysToSkill(this, (atkCount%2 == 0) ? true :false, (atkCount%2 == 0) ? true :false, wr, false);
                cdmgp = 0f;
			}
			if( m_isEndAttack ){
				m_isEndAttack = false;
                setAction(ConvertAnimName("idle"));
			}
			break;	
		case 7:
			// Damage recovery waits for the "EndDamage" event before returning to idle.
			if( m_isEndDamage ){
				m_isEndDamage = false;
				state = 0;
			}
			break;
		}// switch
		
		transform.localPosition = pos;

        // The potential effect object is shown exactly while the game's potential timer is above
        // zero.
        if ( potential != null )
        {
            if( runs.GetPotentialtimer() == 0f && potential.activeSelf == true ){
                potential.SetActive(false);
            }else if( runs.GetPotentialtimer() > 0f && potential.activeSelf == false ){
                potential.SetActive(true);
            }
        }
		
		return 0;
	}
	
	/// <summary>
	/// Clears any pending hit so that a hit flag from the previous animation is not applied. For
	/// the player, names containing idle, move or attack set the state; other names leave it to the
	/// caller. Clones keep the state that do_ai assigns.
	/// </summary>
	public override void setAction(string iaction)
	{
        m_isStartAttack = 0;
		base.setAction(iaction);
		flipAnimation();
		if(clone)
			return;
		if (iaction.Contains("idle"))
		{
			state = 0;
		}else if (iaction.Contains("move"))
		{
			state = 1;
		}else if (iaction.Contains("attack"))
		{
			state = EState.ATK;
		}
	}
	
	/// <summary>
	/// Negates the y difference, measures the angle against (-1, 0), wraps it to 0..360 and buckets
	/// it into eight direction codes. Ranges are tested in order, so 67 degrees gives 5 rather than
	/// 4; angles from 340 to 25 fall to 3. For the player, it also refreshes the backup and clone
	/// points.
	/// </summary>
	public override Vector2 findDirection(Vector3 cp)
	{
        Vector2 dd;
        dd = new Vector2();
		dd.x = cp.x - transform.localPosition.x;
		dd.y = -(cp.y - transform.localPosition.y);
		dd.Normalize();
		float rad = GMath.Instance.GetAngleCGPoints(dd, new Vector2(-1f, 0f));
		int deg = GMath.Instance.ToDegree(rad);
		if( deg < 0 )
			deg += 360;
		if( deg >= 65 && deg < 115 ){
			direction = 5;
		}else if( deg >= 115 && deg < 160 ){
			direction = 6;
		}else if( deg >= 160 && deg < 205 ){
			direction = 7;
		}else if( deg >= 205 && deg < 250 ){
			direction = 8;
		}else if( deg >= 250 && deg < 295 ){
			direction = 1;
		}else if( deg >= 295 && deg < 340 ){
			direction = 2;
		}else if( deg >= 25 && deg < 70 ){
			direction = 4;
		}else{
			direction = 3;
		}

		// clone 생성
		if( !clone ){
            calcBackupPosition(dd);
            findClonePosition(dd);
        }
		
		return dd;
	}

	//	backup 라인 구축
	private void calcBackupPosition(Vector2 dir)
	{
		dir.x *= -1f;
		mat22.Set(0.8f);
		backupR = GMath.Instance.Mul2d(mat22, dir);
		backupR.Normalize();
		backupR *= 88f;
		
		mat22.Set(-0.8f);
		backupL = GMath.Instance.Mul2d(mat22, dir);
		backupL.Normalize();
		backupL *= 88f;
		
		backupL.x = transform.localPosition.x + backupL.x;
		backupL.y = transform.localPosition.y + backupL.y;
		backupR.x = transform.localPosition.x + backupR.x;
		backupR.y = transform.localPosition.y + backupR.y;
		
		int tileWidth = GStage.Instance.GetTileWidth();
		int half = tileWidth / 2;
		
		// Snaps each backup point to the centre of its tile, rounding down. Example: tile 40,
		// x 95 gives 80 + 20 = 100.
		backupL.x = (int)backupL.x / tileWidth * tileWidth + half;
		backupL.y = Mathf.FloorToInt(backupL.y / tileWidth) * tileWidth + half;
		backupR.x = (int)backupR.x / tileWidth * tileWidth + half;
		backupR.y = Mathf.FloorToInt(backupR.y / tileWidth) * tileWidth + half;
		
	}
	
	/// <summary>
	/// Resets the path and state, places the unit, and faces down by aiming 50 units above in input
	/// y.
	/// </summary>
	private void initialize_position(Vector2 pos){
		if( listPath != null ) listPath.Clear();
		state = 0;
		GameDefine.Define.Instance.setPosition(transform, pos.x, pos.y);
		setAction(ConvertAnimName("idle"));
		findDirection(new Vector2(pos.x, pos.y + 50));
	}
	
	// 스킬 사용
	private void activeSkill( int skillIdnr )
	{
		// Skill 0 is the rotation gesture; 1 to 3 are tornado, magic stick and Bunsin. The state
		// is assigned after setAction because these animation names carry none of its keywords.
		// Any other id does nothing.
		if( skillIdnr == 0 ){	
			setAction("rotation");
			state = 6;
			runs.play_wave("rotat");
		}else if( skillIdnr == 1 ){
			setAction("skill00");
			state = 4;
			runs.play_wave("tonado");
		}else if( skillIdnr == 2 ){
			setAction("skill01");
			state = 3;
			runs.play_wave("bigatk");
		}else if( skillIdnr == 3 ){
			setAction("skill02");
			state = 5;
			runs.play_wave("bunsin");
		}
	}
	
	public void setCoolTime( int idx, float t)
	{
		cooltime[idx] = t;	
	}
	
	public float getCoolTime(int idx)
	{
		return cooltime[idx];	
	}
	
	/// <summary>
	/// Recomputes all three maxima from the current levels on each call, so level changes made
	/// after create_client are reflected; it returns the requested one.
	/// </summary>
	public float getCoolmaxs( int idx )
	{
		float v1 = _SkillCoolTime[GameDefine.Define._Hero0CoolTimeLv].cooltime;
		float v2 = _Tornado[GameDefine.Define._Hero0TornadoLv].cooltime;
		float v3 = _MagicStick[GameDefine.Define._Hero0MagicStickLv].cooltime;
		float v4 = _Bunsin[GameDefine.Define._Hero0BunsinLv].cooltime;
		coolmaxs[0] = ( v2 - (Mathf.RoundToInt( v2 * (v1 * 0.01f ) )) );
		coolmaxs[1] = ( v3 - (Mathf.RoundToInt( v3 * (v1 * 0.01f ) )) );
		coolmaxs[2] = ( v4 - (Mathf.RoundToInt( v4 * (v1 * 0.01f ) )) );
		
		return coolmaxs[idx];
	}
	
	////// 외부에서 처리하는 것
	
	public override int setDamagePointWithPoint( int apoint ){
		// A dead player ignores damage and returns 0.
		if( chp <= 0 ) return 0;
		// Only the first hit after m_damaged reaches 0 (it counts down in step) starts a
		// one-second window and shows the damaged marker.
		if( m_damaged == 0f ){
			m_damaged = 1f;
			if(!m_objDamaged.activeSelf){
				m_objDamaged.SetActive(true);
            }
		}
		int npoint = apoint;
		// Negative damage is treated as 2 points.
		if( npoint < 0 )
			npoint = 2;
		chp -= npoint;
		// Lethal damage returns 1 and kills every Army unit with idnr 5 to 9 (the clones). It then
		// spawns a grave carrying the guarder's revival time. Example: chp 50 hit for 60 clamps to
		// 0 and takes this branch.
		if (chp <= 0) {
			m_hpGage.value = 0f;
			chp = 0f;
			life = -1;
			float r = runs.guarder.getRevivalTime();
			runs.play_wave("pong");

			GameObject[] objs = GameObject.FindGameObjectsWithTag("Army");
			foreach (GameObject g in objs) {
				GObject unit = g.GetComponent<GObject>();
				if (unit.idnr >= 5 && unit.idnr < 10)
				{
					unit.life = -1;
				}
			}

			GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/HeroGrave")) as GameObject;
			GHeroGrave grave = obj.GetComponent<GHeroGrave>();
			grave.transform.localPosition = transform.localPosition;
			grave.initialize(this, r);
			return 1;
		}

        // Starts the 0.2 second red tint only if none is running.
        if (m_damageTimer == 0)
            m_damageTimer = 0.2f;
		m_hpGage.value = chp / mhp;
		return 0;
	}
	
	public override int setDamagePoint( GClient atk){
		// The attacker's atkp is truncated to int, so 7.5 deals 7.
		return setDamagePointWithPoint( (int)atk.atkp);
	}
	
	public override float getMaxHP(){
		// Reads the table row directly, so a level change is reflected without touching mhp.
		return _BaseInfo[ GameDefine.Define._Hero0GradeLv ].hp;
	}
	
	public override void resetChar()
	{
		chp = getMaxHP();
		life = 0;
	}
	
	public override void userTriggerEvent(SmoothMoves.UserTriggerEvent evt)
	{
		// Tags are checked in order, so the exact tags win before the EndSkill substring test;
		// "StartAttack" also clears m_isEndSkill for the next tornado.
		if( evt.tag == "StartAttack" ){	m_isEndSkill = false;	m_isStartAttack = 1;	}
		else if( evt.tag == "StartLastAttack" ){	m_isStartAttack = 2;	}
		else if( evt.tag == "EndAttack" ){	m_isEndAttack = true;	}
		else if( evt.tag == "EndDamage" ){	m_isEndDamage = true;	}
		else if( evt.tag.Contains("EndSkill") == true ) { m_isEndSkill = true; }
	}
}
