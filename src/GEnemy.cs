/*
 * Drives one hostile unit on the tile map. Each frame, Update runs a state machine that walks a
 * tile path toward the current target, waits, attacks on animation triggers, slides back when
 * knocked, or pauses when stunned. create_client picks the nearest of the four defenders, loads
 * stats keyed by the digits in the name and seeds the first waypoint. setDamagePoint lowers hit
 * points, keeps per-attacker damage totals that can switch the target, and on death spawns effects
 * and a coin, then destroys the object. Trigger callbacks set one-shot flags that Update consumes,
 * and names M33 to M39 also enable a timed meteor skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

public class GEnemy : GClient
{
	public GProgressBar		m_hpGage;

	/// <summary>
	/// Damage per attacker, indexed by idnr-1 (0 to 3). Update halves an entry once its agtimer
	/// passes 10 seconds without a hit, so 80 decays to 40 and then 20.
	/// </summary>
	private float[] against = new float[4];
	private float[] agtimer = new float[4];

	/// <summary>
	/// Knockback endpoints. State 4 lerps between them, and blowTimer grows by 10 per second, so
	/// the slide takes about 0.1 seconds.
	/// </summary>
	private UnityEngine.Vector3 blowSrc;
	private UnityEngine.Vector3 blowDst;
	private float blowTimer = 0;

	private string			strName;
	private int				havecoin=0;
	private int				bossMob=0;
	
	/// <summary>
	/// Seconds until the next meteor volley; zero means this unit has no skill.
	/// </summary>
	private float skillalm = 0;
	private GClient enemy;
	private float cheight = 0;
	/// <summary>
	/// Volley clock. It counts down from 4.1 at 1.3 per second, and each time its integer part
	/// drops, one queued target is struck.
	/// </summary>
	private float meteotimer = 0;
	private const float TIME_METEOATK = 30.0f;
	private int			isBossEnemy = 0;
	
	/// <summary>
	/// Monster number parsed from the name, used for the stat lookup and the choice of death
	/// effect.
	/// </summary>
	private int				m_m2dno;
	/// <summary>
	/// One-shot flags set by userTriggerEvent and cleared by Update when it acts on them.
	/// </summary>
	private bool			m_isEndAttack = false;
	private bool			m_isStartAttack = false;
	private bool			m_isEndDamaged = false;
	/// <summary>
	/// Fallback for state 5, which ends after 1.5 seconds even if no EndDamage trigger arrives.
	/// </summary>
	private float			m_timerDamage = 0.0f;

	public GEnemy()
	{

	} 
	void Awake()
	{
		// Without this registration the attack and stun states would never see their end triggers.
		mAnim.RegisterUserTriggerDelegate(userTriggerEvent);
	}
	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable()
	{
		// The gauge stays hidden until ShowHPGage sees chp below mhp.
		m_hpGage.gameObject.SetActive(false);
	}

	public void ReplacePositionInTile()
	{
		int tileSize = GStage.Instance.GetTileWidth();
		// Division rounded down snaps to the tile grid, then half a tile is added to land on the tile
		// centre. With tileSize 32 and x 70: 70/32*32 = 64, plus 16 gives 80.
		int x = (int)this.transform.localPosition.x / tileSize * tileSize + tileSize/2;
		// Floor rather than an int cast, because a cast truncates toward zero. With y -70 and tile
		// size 32, floor gives -96+16 = -80, while truncation would give -48.
		int y = Mathf.FloorToInt(this.transform.localPosition.y / tileSize) * tileSize + tileSize/2;

		GameDefine.Define.Instance.setPosition(this.transform,x,y);
	}

	// Update is called once per frame
	void Update () 
	{
		GameRuns runs = GameRuns.GetRuns();

		// Enemies freeze in every other game state.
		if(    runs.gamestate != GameRuns.EState.ST_RUNNING 
			&& runs.gamestate != GameRuns.EState.ST_TUTORIAL )
		{
			return;
		}

		Vector3		v = this.transform.localPosition;
		float		t = Time.deltaTime;
		
		// Keeps the focus marker on this enemy while it is the player's target, nudged 0.1 in z.
		if(runs.m_attackFocus.gameObject.activeSelf && (runs.player.GetEnemyTarget() == this))
		{
			Vector3 vv = this.transform.localPosition;
			vv.z += 0.1f;
			runs.m_attackFocus.gameObject.transform.localPosition = vv;
		}

		// Hit flash. While m_damageTimer is positive the mesh is tinted red, and the blue channel
		// check means the colour is set only when it actually changes.
		m_damageTimer -= Time.deltaTime;
		if(m_damageTimer <= 0.0f)
			m_damageTimer = 0.0f;
		
		if(m_damageTimer > 0.0f)
		{
			if(mAnim.mMeshColor.b >= 1.0f)
			{
				mAnim.SetMeshColor(new Color(1, 0.4f, 0.4f));
			}
		}
		else
		{
			if(mAnim.mMeshColor.b < 0.5f)
				mAnim.SetMeshColor(Color.white);
		}
		

		// States: 0 plan, 1 walk, 2 wait, 3 attack, 4 knockback, 5 stunned.
		switch(state)
		{
		case 0:
			// Both sides are truncated to int, so a distance of 50.9 counts as within a range of
			// 50.
			float l =(int)GMath.Instance.GetLength(enemy.getWPosition().x,enemy.getWPosition().y,this.transform.localPosition.x,transform.localPosition.y);			
				
			if((int)l<=(int)rangeNorm){
				state = 2 ;	
			}
			else{		
				// If no path comes back (target within a tile, or no route), the unit stays in
				// state 0 and retries next frame.
				findPath();
				if(listPath.Count > 0){
					state = 1 ;		
					target_cp = listPath[0];	
					listPath.RemoveAt(0);
					vdirect = findDirection(target_cp);
					setAction(ConvertAnimName("move"));				
				}
			}
			break ;

		case 1:
			float d1 = GMath.Instance.GetLength(v.x,v.y,target_cp.x,target_cp.y);	
			v.x += vdirect.x * speed * t ;
			v.y -= vdirect.y * speed * t ;
				
			float d2 =GMath.Instance.GetLength(enemy.getWPosition().x,enemy.getWPosition().y,v.x,v.y);
			Vector2 dist = new Vector2(v.x-target_cp.x,v.y-target_cp.y);
			// A waypoint counts as reached within 6 units, or when this step left it farther away
			// than before, which means the step overshot it.
			var reached = dist.magnitude < 6.0f || dist.magnitude > d1;				
				
			// Arriving at a waypoint while in range snaps to it and switches to waiting.
			if((int)d2<=(int)rangeNorm && reached ){
				v = target_cp;
				state = 2 ;		
				break;
			}
				
			if(reached){
				GameDefine.Define.Instance.setPosition(this.transform,target_cp.x,target_cp.y);
				// When the path runs out it is rebuilt. If it is still empty, the unit falls back
				// to planning.
				if(listPath.Count < 1)
					findPath();

				if(listPath.Count>0){
					target_cp = listPath[0];	
					listPath.RemoveAt(0);
						
					vdirect = findDirection(target_cp);
					setAction (ConvertAnimName("move"));
				}else
					state = 0 ;
			}
				
			break ;
				
		case 2:			
			// The attack begins only after delayAttime seconds of waiting, aimed at the target's
			// position at that moment.
			timer += t ;
			if(timer > delayAttime){
				timer = 0;
												
				if(enemy == null){
					state = 0 ;		
					setAction(ConvertAnimName("idle"));
				}else {
					target_cp = enemy.transform.localPosition;	
					state = 3 ;		
					vdirect = findDirection(target_cp);
					setAction(ConvertAnimName("attack"));
				}
			}
			break ;
				
		case 3:
			// Damage lands on the StartAttack trigger, not when the attack starts, and range is
			// checked again because the target may have moved.
			if(m_isStartAttack)
			{
				m_isStartAttack = false;
				float d =GMath.Instance.GetLength(this.transform.localPosition.x,this.transform.localPosition.y,enemy.transform.localPosition.x,enemy.transform.localPosition.y);
				if((int)d<=(int)rangeNorm){
					enemy.setDamagePoint(this);
					Vector3 ev = new Vector3(enemy.transform.localPosition.x,enemy.transform.localPosition.y-10,enemy.transform.localPosition.z-1);
					
					if(strName.Contains("M01")){
						runs.addAnimateEffect("M01damage",EF_ANIMATE,ev,"m01damage");						
					}else if(strName.Contains("M04")){
						runs.addAnimateEffect("M04damage",EF_ANIMATE,ev,"m04damage");
					}else if(strName.Contains("M07")){
						runs.addAnimateEffect("M07damage",EF_ANIMATE,ev,"m07damage");
					}else if(strName.Contains("M10")){
						runs.addAnimateEffect("M10damage",EF_ANIMATE,ev,"m10damage");
					}else if(strName.Contains("M13")){
						runs.addAnimateEffect("M13damage",EF_ANIMATE,ev,"m13damage");
					}else if(strName.Contains("M16")){
						runs.addAnimateEffect("M16damage",EF_ANIMATE,ev,"m16damage");
					}else if(strName.Contains("M19")){
						runs.addAnimateEffect("M19damage",EF_ANIMATE,ev,"m19damage");
					}else if(strName.Contains("M22")){
						runs.addAnimateEffect("M22damage",EF_ANIMATE,ev,"m22damage");
					}else if(strName.Contains("M26")){
						runs.addAnimateEffect("M26damage",EF_ANIMATE,ev,"m26damage");
					}else if(strName.Contains("M30")){
						runs.addAnimateEffect("M30damage",EF_ANIMATE,ev,"m30damage");
					}else{
						// Random.Range with ints excludes the maximum, so this picks Hitef00,
						// Hitef01 or Hitef02.
						var n = UnityEngine.Random.Range(0,3);
	                    var ani = "Hitef" + n.ToString("D2");
						runs.addAnimateEffect(ani,EF_ANIMATE,ev,"hitef");					
					}										
				}
			}
			else if(m_isEndAttack)
			{
				// EndAttack returns the unit to planning, so the next attack needs a fresh
				// approach and wait.
				m_isEndAttack = false;
				state = 0;
				setAction(ConvertAnimName("idle"));
			}

			break ;
			
		case 4:
			// Clamped at 1 so the lerp stops exactly on blowDst.
			blowTimer += t*10.0f ;		
			if(blowTimer>1)
				blowTimer = 1;
			
			v.x = UnityEngine.Mathf.Lerp(blowSrc.x,blowDst.x,blowTimer);
			v.y = UnityEngine.Mathf.Lerp(blowSrc.y,blowDst.y,blowTimer);
		
			if( blowTimer >= 1)
				state = 0 ;		
			
			break ;
			
		case 5:
			// Stun ends on the EndDamage trigger or after 1.5 seconds, whichever comes first.
			m_timerDamage += Time.deltaTime;
			if(m_isEndDamaged || m_timerDamage >= 1.5f)
			{
				m_isEndDamaged = false;
				state = 0;
				m_timerDamage = 0.0f;
			}
			
			break;

		default:
			break;
		}
		
		// Written back every frame. States that do not move leave v as the position read at the
		// top.
		this.transform.localPosition = v ;	
		
		// The boss notice fires once, when the player comes within 300 units, and then bossMob is
		// zeroed.
		if(bossMob>0){
			if(GMath.Instance.GetLength(runs.player.transform.localPosition,this.transform.localPosition) < 300){
				runs.isNotifyBoss = bossMob;
				bossMob=0;
			}
		}
		
		// A dead target (life set to -1) sends the unit after runs.guarder with a fresh plan.
		if( enemy.life < 0 ){
			enemy = runs.guarder ;
			state = 0 ;
			listPath.Clear();
		}		
		
		for(int i=0;i<4;++i){
			agtimer[i] += t;
			if(agtimer[i] > 10){
				agtimer[i] = 0;
				against[i] *= 0.5f;
			}
		}
		
		// When the countdown expires it restarts at 34.1, so volleys start about 34 seconds apart.
		// Each defender with chp above zero is queued once.
		if(skillalm>0){
	    	skillalm -=UnityEngine.Time.deltaTime;
			if(skillalm <= 0){
				meteotimer = 4.1f;
				skillalm = TIME_METEOATK + meteotimer;
				
				if(runs.player.chp>0) m_arrMeteoTargets.Add(0);
				if(runs.guarder.chp>0) m_arrMeteoTargets.Add(1);
				if(runs.jupalgae.chp>0) m_arrMeteoTargets.Add(2);
				if(runs.saojung.chp>0) m_arrMeteoTargets.Add(3);
			}
		}
		
		if(meteotimer>0){
			// tm holds the integer part before the decrement. Starting at 4.1, the drops 4→3, 3→2,
			// 2→1 and 1→0 give up to four strikes over about 3.15 seconds.
			int tm = (int)meteotimer;
			meteotimer -= t * 1.3f;
				
			if(meteotimer<0)
				meteotimer = 0;

			if(tm != (int)meteotimer && m_arrMeteoTargets.Count > 0 ){
                int des = m_arrMeteoTargets[0];
				m_arrMeteoTargets.RemoveAt(0);	
				runs.createBossSkill_Meteo(des,this);
			}
		}

		UpdateActionAnim();
		ShowHPGage();
	}
	
	/// <summary>
	/// Pending meteor target indexes, 0 to 3, consumed from the front.
	/// </summary>
	private List<int> m_arrMeteoTargets =  new List<int>();	
	private void ShowHPGage()
	{
		if(!m_hpGage.gameObject.activeSelf)
		{
			if(chp < mhp)
			{
				m_hpGage.gameObject.SetActive(true);
			}
		}
		else
		{
			// With chp 30 and mhp 100, r is 0.3 and Progress becomes 0.7.
			float r = chp / mhp;
			if(r > 1.0f)
				r = 1.0f;
			
			m_hpGage.Progress = 1.0f - r;
		}
	}

	void OnGUI()
	{

	}
	public override void setAction(string iaction)
    {    
		base.setAction(iaction);
		
        // Runs after the base call so the flip applies to the new action.
        flipAnimation();
    }
	
	public void findPath()
	{
		// The list is cleared and vdirect zeroed first, so an early return leaves an empty path.
		this.listPath.Clear();		
		Vector3 iv = this.transform.localPosition;
		vdirect.x = 0;
		vdirect.y = 0;	

		Vector2 v = enemy.getWPosition();
		int tileSize = GStage.Instance.GetTileWidth();
		Vector2 dist = new Vector2(v.x-iv.x,v.y-iv.y);
		if(dist.magnitude <= tileSize)
			return ;		
		
		// Pixel position to tile indices. x uses an int cast, y uses floor.
		int src_x = (int)iv.x / tileSize;
		int src_y = Mathf.FloorToInt(iv.y / tileSize);
		int dst_x = (int)v.x / tileSize;
		int dst_y = Mathf.FloorToInt(v.y / tileSize);
		
		// Following prev links walks back from the destination. Inserting at the front yields
		// source-to-destination order, and tile y is negated back to pixels. The walk stops after
		// 1000 nodes.
		iNode m = GStage.Instance.findPath(src_x,src_y,dst_x,dst_y);
		if( m != null ){
			while(m!=null){
				Vector2 vv = new Vector2(m.x*tileSize+tileSize/2,-m.y*tileSize+tileSize/2);
				listPath.Insert(0,vv);
				m = m.prev;
				
				if(listPath.Count > 1000)
					break;
			}
			
			// Drops the first entry, the start node, so the next waypoint is the first step away.
			listPath.RemoveAt(0);
		}
	}


	public override void create_client(string path , int idx , int xp ,int yp)
	{		
		GameRuns runs = GameRuns.GetRuns();
		
		mAnim.SetMeshColor(Color.white);
		base.create_client(path,idx,xp,yp);
		
		// Starts walking directly, because the first waypoint is set below.
		state = 1;

		GClient[] list = new GClient[]{runs.player,runs.guarder,runs.jupalgae,runs.saojung};
		
		// Nearest of the four defenders. The strict comparison keeps the earlier one on a tie.
		float minDist = 100000;
		for(int i=0;i<4;++i){
			float dist = GMath.Instance.GetLength(this.transform.localPosition,list[i].transform.localPosition);
			if(dist < minDist){
				enemy = list[i];
				minDist = dist;
			}
		}
		
		against[enemy.idnr-1] = 0;
		
		findPath();
		// With no route, the target's own position becomes the single waypoint.
		if(listPath.Count <= 0)
			listPath.Add(enemy.getWPosition());
		target_cp = listPath[0];	
		listPath.RemoveAt(0);
					
		vdirect = findDirection(target_cp);
		
		setAction(ConvertAnimName("move"));	

		strName = path ;
		
		// "M05" parses "05" to 5. The name needs digits in its second and third characters.
		m_m2dno = int.Parse(strName.Substring(1,2));
		iMobinfo info = CMobInfo.Instance.getMonsterInfo(m_m2dno);

		this.speed		= info.speed;
		this.rangeNorm	= info.range;
		this.delayAttime= info.delay;
		this.atkp		= info.atk;
		this.mdmgp		= info.dhp;
		this.mharm		= info.harmp;
		this.chp = this.mhp   = info.chp;	
		this.havecoin 	= info.coins;
		
		// Ranges of 40 or less are raised to 50.
		if(rangeNorm <= 40)
			rangeNorm = 50;
			
		string[] skillmob = new string[]{
			"M33","M34","M35","M36","M37","M38","M39"
		};

		// Names M33 to M39 map to 33 to 39 and start the meteor countdown.
		for(int i=0;i<7;++i){
			if(strName == skillmob[i]){
				bossMob = 33+i;
				skillalm = TIME_METEOATK;
				isBossEnemy = 33 + i ;
				break;
			}
		}		
	}
	
	public override int setDamagePoint(GClient atk)
	{		
		// Returns 0 for hits on an already dead enemy, so death runs once.
		if(this.life<0)
			return 0;
		
		GameRuns runs = GameRuns.GetRuns();

        chp -=atk.atkp;
		charm +=atk.atkp ;
		
		// Accumulated harm at or above mharm stuns the unit, but not while it is already stunned,
		// and the counter resets.
		if( mharm > 0 && state != 5 && charm >= mharm ){
			setAction(ConvertAnimName("damage"));
			state = 5 ;
			charm = 0;
		}	

		// The flash restarts only after the previous one has expired.
		if(m_damageTimer == 0.0f)
			m_damageTimer = 0.2f;
		
		int k = atk.idnr-1;
		// Only attackers with idnr 1 to 4 build damage totals. The target switches to the first
		// other living defender whose total exceeds the current target's; for example, 60 against
		// 40 switches.
		if(k>=0 && k<4){
			against[k] += atk.atkp;
			agtimer[k] = 0;
			GClient[] list = new GClient[]{runs.player,runs.guarder,runs.jupalgae,runs.saojung};

			float cv = against[enemy.idnr-1] ;
			for(int i=0;i<4;++i){
				if( list[i].life > -1 && 
					list[i].idnr != enemy.idnr   &&
					against[i] > cv )
				{
					enemy = list[i] ;
					listPath.Clear();
					state = 0 ;
					break;
				}
			}
		}
		
		// Return value 1 means this hit killed the unit.
		if(chp <= 0)
		{			
			chp = 0;
			life = -1;
			
			string epath = "Die_smalll";
			// Numbers 21 to 33 get the big death effect.
			if( m_m2dno >= 21 && m_m2dno <= 33 ){
				epath = "Die_big";
			}

			runs.play_wave("pong");
			runs.addAnimateEffect(epath , EF_ANIMATE,this.transform.localPosition,"die");

			runs.resetTargets(this);
			
			if( isBossEnemy > 0 ) {
                runs.SetSoldierflag(false);
				// The first kill of M33 sets _hellgate, saves it and shows the notice.
				if(isBossEnemy == 33 && GameDefine.Define._hellgate == 0 ){
					GameDefine.Define._hellgate = 1;
					GameDefine.Define.Instance.save_information();
					runs.OpenHellModeNotify();
				}

			}

			GameObject obj = Resources.Load("Prefabs/Coin") as GameObject;
			GameObject tg = GameObject.Instantiate(obj) as GameObject;
			GCoin coins = tg.GetComponent<GCoin>();
			coins.create_coin("",IDNR_COIN,(int)this.transform.localPosition.x,(int)this.transform.localPosition.y,havecoin);
			runs.KilledEnemy(this);
			
			GameObject.Destroy(this.gameObject);		
			
			return 1;
		}	
		
		// Knockback pushes one tile directly away from the player, whoever dealt the hit.
		cdmgp += atk.atkp ;		
		if( mdmgp > 0 && cdmgp >= mdmgp ){
			cdmgp = 0;
			state = 4 ;		
			blowTimer = 0;
			
			blowSrc = this.transform.localPosition;	
			Vector3 dir = this.transform.localPosition - runs.player.transform.localPosition ;
			dir.Normalize();
			
			blowDst.x = blowSrc.x + dir.x*GStage.Instance.GetTileWidth() ;
			blowDst.y = blowSrc.y + dir.y*GStage.Instance.GetTileWidth() ;
		}
		return 0;
	}

	public string GetName()
	{
		return strName ;
	}
	
	public int GetisBossEnemy()
	{
		return isBossEnemy ;
	}
	
	public override void userTriggerEvent(UserTriggerEvent evt)
	{		
		// Tags from the bone animation that drive the flags read in states 3 and 5.
		if(evt.tag == "EndAttack")
		{
			m_isEndAttack = true;
		}
		else if(evt.tag == "EndDamage")
		{
			m_isEndDamaged = true;
		}
		else if(evt.tag == "StartAttack")
		{
			m_isStartAttack = true;
		}
	}
}
