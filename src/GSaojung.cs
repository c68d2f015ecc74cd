/*
 * Drives one hero unit. Its per-level stats are loaded once from an encrypted CSV into static
 * lists, and a per-frame state machine then follows the guarder, chases and attacks the nearest
 * Mob, fires two cooldown-gated skills, and handles damage, death and revival. ReadInformation
 * must have run before Start and create_client, because both index those lists by levels held in
 * GameDefine.Define. Update calls step every frame, and step works on a local copy of the position
 * that it writes back at the end. userTriggerEvent turns animation trigger events into flags that
 * step reads in State4, so hits land on the animation's frames.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

public class GSaojung : GClient 
{
	/// <summary>
	/// Each list gets one entry per CSV row whose source column is non-empty. An entry's index is
	/// therefore its position in the list, not the level number read from column 0.
	/// </summary>
	static public List<iStat>	_BaseInfo = null;
	static public List<iStat>	_WaterBomb = null;
	static public List<iStat>	_WaterExplosion = null;
	static public List<iStat>	_MoveSpeed = null;
	static public List<iStat>	_SkillInvoke = null;

	/// <summary>
	/// The hero is moved here when its HP reaches zero, and the grave object is spawned at the same
	/// spot.
	/// </summary>
	static public Vector2		_StartPosition = new Vector2(983, -824);

	static public void ReadInformation()
	{
		// The null check on _BaseInfo makes the table load only once, however often this is
		// called.
		if (_BaseInfo == null) {
			int lv = 2;
			
			_BaseInfo = new List<iStat>();
			_WaterBomb = new List<iStat>();
			_WaterExplosion = new List<iStat>();
			_MoveSpeed = new List<iStat>();
			_SkillInvoke = new List<iStat>();

			TextAsset Resource = Resources.Load("Data/hero03skill") as TextAsset;
			// grid is indexed [column, row]. int.Parse below throws if a filled cell is not a
			// plain integer.
			string[,] grid = CSVReader.SplitCsvGrid(PushEncryptor.Decrypt(Resource.text));
			// Rows 0 and 1 are skipped, and the loop stops two short of the upper bound. With an
			// upper bound of 10 it reads rows 2 through 8.
			int	grow = grid.GetUpperBound(1)-1;
			
			for (lv=2;lv < grow;lv++)
			{
				// Column blocks are as follows: 1-4 hold base att, hp, range and cost; 6-8 the
				// water bomb; 11-13 the water explosion; 16-17 move speed; 20-22 the skill invoke
				// chances.
				if (grid[1, lv] != null && grid[1, lv].Length > 0) {
					iStat newinfo = new iStat();
					newinfo.lv = int.Parse(grid[0, lv]);
					newinfo.att = int.Parse(grid[1, lv]);
					newinfo.hp = int.Parse(grid[2, lv]);
					newinfo.range = int.Parse(grid[3, lv]);
					newinfo.cost = int.Parse(grid[4, lv]);
					
					_BaseInfo.Add(newinfo);
				}
				
				if (grid[6, lv] != null && grid[6, lv].Length > 0) {
					iStat newinfo = new iStat();
					newinfo.lv = int.Parse(grid[0, lv]);
					newinfo.att = int.Parse(grid[6, lv]);
					newinfo.cooltime = int.Parse(grid[7, lv]);
					newinfo.cost = int.Parse(grid[8, lv]);
					
					_WaterBomb.Add(newinfo);
				}
				
				if (grid[11, lv] != null && grid[11, lv].Length > 0) {
					iStat newinfo = new iStat();
					newinfo.lv = int.Parse(grid[0, lv]);
					newinfo.att = int.Parse(grid[11, lv]);
					newinfo.cooltime = int.Parse(grid[12, lv]);
					newinfo.cost = int.Parse(grid[13, lv]);
					
					_WaterExplosion.Add(newinfo);
				}
				if (grid[16, lv] != null && grid[16, lv].Length > 0) {
					iStat newinfo = new iStat();
					newinfo.lv = int.Parse(grid[0, lv]);
					newinfo.att = int.Parse(grid[16, lv]);
					newinfo.cost = int.Parse(grid[17, lv]);
					
					_MoveSpeed.Add(newinfo);
				}
				if (grid[20, lv] != null && grid[20, lv].Length > 0) {
					iStat newinfo = new iStat();
					newinfo.lv = int.Parse(grid[0, lv]);
					// Percent signs are stripped, so a cell of 30% stores 30. SetAttackAction
					// compares this value with a roll of 0-99.
					newinfo.att = int.Parse(grid[20, lv].Replace("%", string.Empty));
					newinfo.hp = int.Parse(grid[21, lv].Replace("%", string.Empty));
					newinfo.cost = int.Parse(grid[22, lv]);
					
					_SkillInvoke.Add(newinfo);
				}

			}
			grid = null;
		}
	}

	public GameObject	potential = null;
	public UISlider	m_hpGage = null;
	public GameObject	m_objDamaged =null;
	public GameObject	m_shadow	=null;
	public UISprite	m_portrait	= null;
	public UILabel	m_strReviveTime = null;
	
	private GameRuns	runs = null;
	/// <summary>
	/// 0 means no pending hit, 1 means a StartAttack trigger arrived, and 2 means StartLastAttack.
	/// State4 consumes the value and resets it to 0.
	/// </summary>
	private int	m_isStartAttack = 0;
	private bool m_isEndAttack = false;
	private bool m_isEndDamage = false;
	/// <summary>
	/// Holds the target's position when the attack starts, so the skill effects appear where the
	/// enemy stood.
	/// </summary>
	private Vector2 backuptarget = new Vector2();
	/// <summary>
	/// Index 0 is the water bomb (skill00) and index 1 the water explosion (skill01). cooltime
	/// counts up in seconds until it reaches coolmaxs.
	/// </summary>
	private float[] cooltime = new float[2];
	private float[] coolmaxs = new float[2];

	void Awake()
	{
		mAnim.RegisterUserTriggerDelegate(userTriggerEvent);

		runs = GameRuns.GetRuns();
	}
	
	void Start () 
	{
		attPower = atkp = _BaseInfo[GameDefine.Define._Hero3GradeLv].att;
		chp = mhp = _BaseInfo[GameDefine.Define._Hero3GradeLv].hp;
		rangeNorm = _BaseInfo[GameDefine.Define._Hero3GradeLv].range;
		// With speed at 0, movement speed comes entirely from the _MoveSpeed table entry.
		speed = 0;
	}
	
	void OnDisable()
	{
		// Cancels any pending Invoke calls on this component so they cannot fire while it is
		// disabled.
		CancelInvoke();
	}

	public override void create_client( string path, int idx, int xp, int yp )
	{
		base.create_client(path, idx, xp, yp);
		
		direction = 1;
		mAnim.SetMeshColor(Color.white);
		setAction(ConvertAnimName("idle"));

		coolmaxs[0] = _WaterBomb[GameDefine.Define._Hero3WaterBombLv].cooltime;
		coolmaxs[1] = _WaterExplosion[GameDefine.Define._Hero3WaterExplosionLv].cooltime;
	}
	
	public override void CheckTargetDestroy(GEnemy enemy)
	{
		if (targets == enemy && chp > 0) {
			targets = null;
			// This depends on the order of the State constants. States up to State3 drop straight
			// to State0, while State4 and State5 finish their own work first and then see the null
			// target.
			if (state <= State3) {
				state = State0;
				setAction(ConvertAnimName("idle"));
			}
		}
	}

	void findEnemyInArea()
	{
		targets = null;
		// The hero does not look for enemies while it is more than 300 units from the guarder.
		if (GMath.Instance.GetLength(transform.localPosition, runs.guarder.transform.localPosition) > 300) {
			return;
		}
		
		float min = 10000;
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
		foreach (GameObject obj in objs) {
			GEnemy	e = obj.GetComponent<GEnemy>();
			float len = GMath.Instance.GetLength(transform.localPosition, e.transform.localPosition);
			// Picks the nearest Mob that is closer than 280. If none qualifies, targets stays null
			// and state is left unchanged.
			if (len < 280 && len < min){
				targets = e;
				min = len;
			}
		}
		
		if (targets != null)
			state = State2;
	}

	private void initialize_position(Vector2 pos){
		listPath.Clear();
		state = State0;
		GameDefine.Define.Instance.setPosition(transform, pos.x, pos.y);
		setAction(ConvertAnimName("idle"));
	}

	public void revival_step()
	{
		m_hpGage.value = 1;
		mAnim.SetMeshColor(Color.white);
		
		targets = null;
		chp = mhp;
		
		// Setting life to 0 marks the hero alive again; step and HP regeneration both skip while
		// life is negative.
		life = 0;

		state = State0;
		setAction(ConvertAnimName("idle"));

		runs.play_wave("revival");
		
		runs.addAnimateEffect("Die_smalll", EF_ANIMATE, transform.localPosition, "die");
	}
	
	void Update() 
	{
		step(Time.deltaTime);
		UpdateActionAnim();
		
		m_damageTimer -= Time.deltaTime;
		if (m_damageTimer <= 0) {
			m_damageTimer = 0;
		}
		
		if (m_damageTimer > 0) {
			// The blue channel tells which tint is applied. This avoids resetting the colour every
			// frame: the hero turns red only from white, and turns white again only from red.
			if (mAnim.mMeshColor.b >= 1.0f)
				mAnim.SetMeshColor(new Color(1.0f, 0.4f, 0.4f));
		}else {
			if (mAnim.mMeshColor.b < 0.5f)
				mAnim.SetMeshColor(Color.white);
		}

		// The potential object is shown exactly while the runs potential timer is above zero.
		if (potential != null) {
			if (runs.GetPotentialtimer() == 0 && potential.activeSelf) {
				potential.SetActive(false);
			}else if (runs.GetPotentialtimer() > 0 && !potential.activeSelf) {
				potential.SetActive(true);
			}
		}

		// The gauge is refreshed only when the integer part of chp changes. Going from 10.4 to
		// 10.9 leaves it alone, while going from 10.9 to 11.3 updates it.
		int oldhp = (int)chp;
		if (life >= 0)
			AutoRecoveryHP(Time.deltaTime, 0.5f);
		if (oldhp != (int)chp)
			m_hpGage.value = chp / mhp;
	}

	private int step( float et )
	{	

		// Nothing moves unless the game is running and the hero is alive (life not negative).
		if (runs.gamestate != GameRuns.EState.ST_RUNNING)
			return 0;

		if (life < 0)
			return 0;

		if (m_damaged > 0) {
			m_damaged -= et;
			if (m_damaged <= 0) {
				m_damaged = 0;
			}
		}

		// The damage countdown still runs while the AI is disabled, but cooldowns and movement
		// stop.
		if (isDisableAI) {
			return 0;
		}

		// At skill level 0 the cooldown stays at 0. Since SetAttackAction requires it to be above
		// 0, that skill is never chosen.
		if (GameDefine.Define._Hero3WaterBombLv > 0)
			cooltime[0] += et;

		if (cooltime[0] > coolmaxs[0])
			cooltime[0] = coolmaxs[0];

		if (GameDefine.Define._Hero3WaterExplosionLv > 0)
			cooltime[1] += et;

		if (cooltime[1] > coolmaxs[1])
			cooltime[1] = coolmaxs[1];

		// Every branch edits this copy, and it is written back after the switch, so moves made
		// before a break still apply.
		Vector3 lp = transform.localPosition;

		switch (state) {
		case State0:
			findEnemyInArea();
			if (targets == null)
			{
				// With no enemy nearby, the hero paths back to the guarder's backupL point if it
				// is more than 5 units away. Otherwise it only mirrors the player's facing.
				if (GMath.Instance.GetLength(runs.guarder.backupL, lp) > 5) {
					findPath(runs.guarder.backupL);
					if (listPath.Count > 0) {
						target_cp = listPath[0];
						listPath.RemoveAt(0);
						state = State1;

						vdirect = base.findDirection(target_cp);
						setAction(ConvertAnimName("move"));
					}
					
				}else {
					if (runs.player.direction != direction) {
						direction = runs.player.direction;
						setAction(ConvertAnimName("idle"));
					}
				}
			}
			break;

		case State1 :
			if (targets != null)
				break;

			// The potentialpower multiplier applies only when it is non-zero. The y step is
			// subtracted, so vdirect's y points opposite to localPosition.y.
			float ms = speed + _MoveSpeed[GameDefine.Define._Hero3MoveSpeedLv].att;
			if (runs.potentialpower != 0)
				ms *= runs.potentialpower;
			
			float tx = GMath.Instance.GetLength(lp, target_cp);
			lp.x += vdirect.x * ms * et;
			lp.y -= vdirect.y * ms * et;
			float tx1 = GMath.Instance.GetLength(lp, target_cp);
			// Arrival happens when within 2 units or when the distance grows after an overshoot.
			// From 5 units away at a step of 15, the distance becomes 10, which is more than 5, so
			// the hero snaps to the waypoint.
			if (tx1 < 2 || tx1 > tx) {
				lp = target_cp;
				findEnemyInArea();
				if (state != State2)
				{
					if (listPath.Count < 1)
					{
						state = State0;
						setAction(ConvertAnimName("idle"));
						break;
					}

					// If the guarder has moved so that the path's end is at least a tile plus 10
					// (50 with 40-unit tiles) from backupL, State0 plans a new path.
					Vector2	v = listPath[listPath.Count - 1];
					
					float lt = GMath.Instance.GetLength(runs.guarder.backupL, v);
					
					int	tw = GStage.Instance.GetTileWidth();
					if (lt >= tw + 10) {
						state = State0;
						break;
					}


					target_cp = listPath[0];
					listPath.RemoveAt(0);
					vdirect = base.findDirection(target_cp);
					setAction(ConvertAnimName("move"));
				}
			}

			break;

		case State2:
			if (targets != null)
			{
				listPath.Clear();
				float l = GMath.Instance.GetLength(targets.transform.localPosition, lp);
				// Distances are truncated before comparing. With range 100, a distance of 107.9
				// becomes 107, which is within 108, so the hero attacks.
				if ((int)l <= (int)rangeNorm + 8)
				{
					findDirection(targets.transform.localPosition);

					backuptarget = targets.transform.localPosition;
					SetAttackAction();
				}else {
					findPath(targets.transform.localPosition);
					if (listPath.Count > 0) {
						target_cp = listPath[0];
						listPath.RemoveAt(0);
						state = State3;
						
						vdirect = base.findDirection(target_cp);
						setAction(ConvertAnimName("move"));
					}
				}
			} else {
				setAction(ConvertAnimName("idle"));
				state = State0;
			}
			break;

		case State3:
			if (targets != null)
			{
				float l = GMath.Instance.GetLength(lp, targets.transform.localPosition);
				if ((int)l <= (int)rangeNorm + 8)
				{
					findDirection(targets.transform.localPosition);
					backuptarget = targets.transform.localPosition;
					SetAttackAction();
				}else {
					float ms1 = speed + _MoveSpeed[GameDefine.Define._Hero3MoveSpeedLv].att;
					if (runs.potentialpower != 0)
						ms1 *= runs.potentialpower;

					float tx2 = GMath.Instance.GetLength(lp, target_cp);
					lp.x += vdirect.x * ms1 * et;
					lp.y -= vdirect.y * ms1 * et;
					float tx3 = GMath.Instance.GetLength(lp, target_cp);
					// While chasing, arrival uses a looser 6-unit threshold than the 2 units used
					// when returning to the guarder.
					if (tx3 < 6 || tx3 > tx2) {
						lp = target_cp;
						if (listPath.Count < 1)
						{
							state = State2;
							setAction(ConvertAnimName("idle"));
							break;
						}
						
						Vector2	v = listPath[listPath.Count - 1];
						float lt = GMath.Instance.GetLength(targets.transform.localPosition, v);
						int	tw = GStage.Instance.GetTileWidth();
						// With 40-unit tiles, a target that is 80 or more from the path's end
						// causes a full replan. A gap of 50 to 79 sends the hero straight at the
						// target with the path dropped. Anything smaller continues along the path.
						if (lt >= tw * 2) {
							findPath(targets.transform.localPosition);
						}else if (lt >= tw + 10) {
							target_cp = targets.transform.localPosition;
							listPath.Clear();
						}else {
							target_cp = listPath[0];
							listPath.RemoveAt(0);
						}
						vdirect = base.findDirection(target_cp);
						setAction(ConvertAnimName("move"));
					}
				}
			} else {
				setAction(ConvertAnimName("idle"));
				state = State0;
			}
			break;

		case State4:
			// skill01 deals its damage through didAttackEnemysToSkill with the explosion attack,
			// without checking the current target or range.
			if (m_aniname.Contains("skill01")) {
				if (m_isStartAttack > 0) {
					if (m_isStartAttack > 1)
						cdmgp = -1;
						
					atkp = _WaterExplosion[GameDefine.Define._Hero3WaterExplosionLv].att;
					if (runs.potentialpower != 0)
						atkp = atkp * runs.potentialpower;

					runs.didAttackEnemysToSkill(this, true, true, 187, false);
					
					cdmgp = 0;
					m_isStartAttack = 0;
				}
			}else {
				if (m_isStartAttack > 0) {
					if (m_isStartAttack > 1)
						cdmgp = -1;	// skip cdmg
						
					m_isStartAttack = 0;
					if (targets != null)
					{
						// A normal or skill00 hit needs the target still in range when the trigger
						// frame arrives. The splash radius is 40, or 80 for skill00 with the bomb
						// attack.
						float l = GMath.Instance.GetLength(lp, targets.transform.localPosition) - 1;
						if ((int)l <= (int)rangeNorm + 8)
						{
							float dist = 40;

							atkp = _BaseInfo[GameDefine.Define._Hero3GradeLv].att;
							if (runs.potentialpower != 0)
								atkp = atkp * runs.potentialpower;

							if (m_aniname.Contains("skill00") || m_aniname.Contains("skill01")) {
								dist = 80;
								if (m_aniname.Contains("skill01")) {
									atkp = _WaterExplosion[GameDefine.Define._Hero3WaterExplosionLv].att;
								}else {
									atkp = _WaterBomb[GameDefine.Define._Hero3WaterBombLv].att;
								}

								if (runs.potentialpower != 0)
									atkp = atkp * runs.potentialpower;

								runs.addAnimateEffect("Hero03Skill00Effect", EF_ANIMATE, backuptarget, "playAnim");
							}	

							bool isone = false;

							// isone is true only for animations without "skill" in their name.
							if (m_aniname.Contains("skill"))
								isone = false;
							else
								isone = true;
						
							runs.didAttackEnemysToRange(this, true, dist, isone);
						}
					}
					
					cdmgp = 0;
				}
			}

			// Once EndAttack has arrived, the hero re-engages through State2 if it still has a
			// target, and otherwise goes idle.
			if (m_isEndAttack) {
				m_isEndAttack = false;
				
				state = targets == null ? State0 : State2;
				setAction(ConvertAnimName("idle"));
			}
			break;
			
		case State5:
			// Stays in State5 until m_isEndDamage is set, then returns to State0.
			if (m_isEndDamage) {
				m_isEndDamage = false;
				state = State0;
			}
			break;
		}
		
		transform.localPosition = lp;

		return 0;
	}

	private void SetAttackAction()
	{	
		int nSkillNo = 0;

		// When both skills are ready, each has a 50% chance. Otherwise whichever one is ready is
		// chosen, and 0 means a plain attack.
		if (cooltime[0] > 0 && cooltime[0] >= coolmaxs[0] && cooltime[1] > 0 && cooltime[1] >= coolmaxs[1]) {
			nSkillNo = Random.Range(0, 100) < 50? 1: 2;	// 1:skill00, 2:skill01
		}else {
			if (cooltime[0] > 0 && cooltime[0] >= coolmaxs[0])
				nSkillNo = 1;
			
			if (cooltime[1] > 0 && cooltime[1] >= coolmaxs[1])
				nSkillNo = 2;
		}

		// One roll of 0-99 is checked against the invoke chance. With a chance of 30, rolls 0-29
		// fire the skill and reset its cooldown; other rolls fall back to a plain attack and leave
		// the cooldown full.
		int rand = Random.Range(0, 100);
		if (nSkillNo == 1) {
			if (rand < _SkillInvoke[GameDefine.Define._Hero3SkillInvokeLv].att) {
				cooltime[0] = 0;
				setAction(ConvertAnimName("skill00_"));
			}else {
				setAction(ConvertAnimName("attack"));
			}
		}else if (nSkillNo == 2) {
			if (rand < _SkillInvoke[GameDefine.Define._Hero3SkillInvokeLv].hp) {
				cooltime[1] = 0;
				setAction("skill01");
				runs.addAnimateEffect("Hero03Skill01Effect", EF_ANIMATE, backuptarget, "playAnim");
			}else {
				setAction(ConvertAnimName("attack"));
			}
		}else {
			setAction(ConvertAnimName("attack"));
		}

		state = State4;
	}

	public override int setDamagePointWithPoint( int apoint )
	{
		if (chp <= 0)
			return 0;
		
		// Only the first hit while m_damaged is 0 starts a new damaged window and shows the damage
		// object.
		if (m_damaged == 0) {
			m_damaged = 1;
			
			if (!m_objDamaged.activeSelf)
				m_objDamaged.SetActive(true);
		}
	
		int pt = apoint;
		// A negative amount becomes 2 damage.
		if (pt < 0){
			pt = 2;
		}

		chp -= pt;
		if (chp <= 0) {
			m_hpGage.value = 0;
			chp = 0;
			
			// Death sets life to -1, which stops step. The hero is moved to _StartPosition, and a
			// grave prefab is spawned there with the guarder's revival time.
			life = -1;

			float revivalTime = runs.guarder.getRevivalTime();
			runs.play_wave("pong");
			transform.localPosition = new Vector3(_StartPosition.x, _StartPosition.y, 0);
			SetObjectZPosition(gameObject);

			GameObject gol = (GameObject)Instantiate(Resources.Load("Prefabs/HeroGrave"));
			GHeroGrave	hg = gol.GetComponent<GHeroGrave>();
			hg.transform.localPosition = transform.localPosition;
			hg.initialize(this, revivalTime);
			// Returns 1 only on the hit that kills; every other hit returns 0.
			return 1;
		}else {
			// The red flash starts only if it is not already running, so repeated hits do not
			// extend its 0.2 seconds.
			if (m_damageTimer == 0)
				m_damageTimer = 0.2f;
		}
		
		m_hpGage.value = chp / mhp;

		return 0;
	}
		
	public override int setDamagePoint( GClient atk )
	{	
		// The attacker's atkp is truncated to an int.
		return setDamagePointWithPoint((int)atk.atkp);
	}
	
	public override float getMaxHP()
	{
		return _BaseInfo[GameDefine.Define._Hero3GradeLv].hp;
	}
	
	public override void resetChar()
	{
		chp = getMaxHP();
		life = 0;
	}

	public override void setAction(string iaction)
	{
		base.setAction(iaction);
		// Flipping runs after every animation change so the new action faces the current
		// direction.
		flipAnimation();
	}

	public override void userTriggerEvent(UserTriggerEvent evt)
	{	
		// StartLastAttack stores 2, which makes State4 set cdmgp to -1. It also shakes the camera
		// for skill01.
		if (evt.tag == "StartAttack")
		{
			m_isStartAttack = 1;
		}else if (evt.tag == "StartLastAttack")
		{
			m_isStartAttack = 2;
			if (m_aniname.Contains("skill01")) {
				runs.RunCameraShake(0);
			}
		}else if (evt.tag == "EndAttack")
		{
			m_isEndAttack = true;
		}
	}
}
