/*
 * Drives one hero unit: static tables loaded once from an encrypted CSV resource supply per-level
 * stats, and Update runs a state machine each frame through step. In State0 the unit looks for the
 * nearest Mob near the guarder or walks back to the guarder's backupR point (State1). With a
 * target it either attacks in range or chases along a path (State2/State3). Attacks (State4) pick
 * a normal hit or one of two cooldown-gated skills, and animation triggers from userTriggerEvent
 * set the flags that make State4 apply damage and move on. Damage handling tints the mesh, updates
 * the HP gauge and, on death, relocates the unit and spawns a grave.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Xml.Serialization;

using GameDefine;

public class GJupalgae : GClient
{
  public static Vector2 _StartPosition = new Vector2(1137, -824);
  /// <summary>
  /// Per-level tables filled by ReadInformation; they are indexed by list position using the Define
  /// level values, not by the lv column, so a blank key cell shifts later rows of that table up one
  /// position.
  /// </summary>
  public static List<iStat> _BaseInfo = null;
  public static List<iStat> _GigaSmash = null;
  public static List<iStat> _TeraBreak = null;
  public static List<iStat> _MoveSpeed = null;
  public static List<iStat> _SkillInvoke = null;

  public GameObject potential;
  public UISlider m_hpGage = null;
  public GameObject m_objDamaged = null;
  public GameObject m_shadow = null;
  public UISprite m_portrait = null;
	public UILabel m_strReviveTime = null;

  GameRuns runs;
  /// <summary>
  /// 0 means no pending hit, 1 comes from a StartAttack trigger and 2 from StartLastAttack; State4
  /// consumes the value and resets it.
  /// </summary>
  int m_isStartAttack = 0;
  bool m_isEndAttack = false;
  bool m_isEndDamage = false;

  /// <summary>
  /// Index 0 tracks GigaSmash and index 1 TeraBreak; cooltime charges up to coolmaxs, and a skill
  /// is ready once it reaches that max.
  /// </summary>
  float[] cooltime = new float[2];
  float[] coolmaxs = new float[2];
  static int atkCount = 0;

  public static void ReadInformation()
  {
    // Loading happens once; later calls return immediately while _BaseInfo is set.
    if (_BaseInfo != null)
      return;

    int i;
    iStat stat;

    _BaseInfo = new List<iStat>();
    _GigaSmash = new List<iStat>();
    _TeraBreak = new List<iStat>();
    _MoveSpeed = new List<iStat>();
    _SkillInvoke = new List<iStat>();

    // csv 파일 로딩

    TextAsset txt = Resources.Load("Data/hero02skill") as TextAsset;
    string[,] grid = CSVReader.SplitCsvGrid(PushEncryptor.Decrypt(txt.text));

    // Data rows start at index 2 and stop two short of the upper bound of dimension 1, e.g. an
    // upper bound of 12 reads rows 2 through 10.
    int maxi = grid.GetUpperBound(1) - 1;
    for (i = 2; i < maxi; i++) {
      // Each table takes a row only when its own key column is non-empty, so the five tables can
      // end up with different lengths; int.Parse throws on any non-numeric cell.
      if (grid[1, i] != null && grid[1, i].Length > 0) {
        stat = new iStat();
        stat.lv = int.Parse(grid[0, i]);
        stat.att = int.Parse(grid[1, i]);
        stat.hp = int.Parse(grid[2, i]);
        stat.range = int.Parse(grid[3, i]);
        stat.cost = int.Parse(grid[4, i]);
        _BaseInfo.Add(stat);
      }

      if (grid[6, i] != null && grid[6, i].Length > 0) {
        stat = new iStat();
        stat.lv = int.Parse(grid[0, i]);
        stat.att = int.Parse(grid[6, i]);
        stat.cooltime = int.Parse(grid[7, i]);
        stat.cost = int.Parse(grid[8, i]);
        _GigaSmash.Add(stat);
      }

      if (grid[11, i] != null && grid[11, i].Length > 0) {
        stat = new iStat();
        stat.lv = int.Parse(grid[0, i]);
        stat.att = int.Parse(grid[11, i]);
        stat.cooltime = int.Parse(grid[12, i]);
        stat.cost = int.Parse(grid[13, i]);
        _TeraBreak.Add(stat);
      }

      if (grid[16, i] != null && grid[16, i].Length > 0) {
        stat = new iStat();
        stat.lv = int.Parse(grid[0, i]);
        stat.att = int.Parse(grid[16, i]);
        stat.cost = int.Parse(grid[17, i]);
        _MoveSpeed.Add(stat);
      }

	  if (grid[20,i] != null && grid[20,i].Length > 0) {
		stat = new iStat();
		stat.lv = int.Parse(grid[0,i]);
		// Percent signs are stripped, so "35%" becomes 35; att holds the GigaSmash trigger chance
		// and hp the TeraBreak chance, both compared against Random.Range(0, 100) in
		// SetAttackAction.
		stat.att = int.Parse(grid[20,i].Replace("%",string.Empty));
		stat.hp = int.Parse(grid[21,i].Replace("%",string.Empty));
		stat.cost = int.Parse(grid[22,i]);
			  
		_SkillInvoke.Add(stat);
	  }
    }
    grid = null;
  }

  void Awake()
  {
    // Routes animation events to userTriggerEvent, which is what lets State4 apply hits and finish
    // attacks.
    mAnim.RegisterUserTriggerDelegate(userTriggerEvent);
    runs = GameRuns.GetRuns();
  }

  void Start()
  {
    // Indexes _BaseInfo, so ReadInformation must have run first; the atkp set here is overwritten
    // on every hit in State4.
    attPower = atkp = _BaseInfo[Define._Hero2GradeLv].att;
    chp = mhp = _BaseInfo[Define._Hero2GradeLv].hp;
    speed = 0;
    rangeNorm = _BaseInfo[Define._Hero2GradeLv].range;
    // Ranges of 40 or less are raised to 50, which with the +8 slack in State2/State3 gives a
    // minimum attack reach of 58.
    if (rangeNorm <= 40) {
      rangeNorm = 50;
    }
  }

  void OnDisable()
  {
    CancelInvoke();
  }

  public override void create_client(string path, int idx, int xp, int yp)
  {
    base.create_client(path, idx, xp, yp);
    direction = 1;
    mAnim.SetMeshColor(Color.white);
    setAction(ConvertAnimName("idle"));
    
    // Cooldown maxima are fixed at creation from the current skill levels, and cooltime starts at
    // 0, so neither skill is ready until it has charged for its full time.
    coolmaxs[0] = _GigaSmash[Define._Hero2GigaSmashLv].cooltime;
    coolmaxs[1] = _TeraBreak[Define._Hero2TeraBreakLv].cooltime;
  }

  public override void CheckTargetDestroy(GEnemy enemy)
  {
    // Reacts only when the destroyed enemy is the current target and this unit is still alive.
    if (targets == enemy && chp > 0) {
      targets = null;
      // States valued at or below State3 drop straight to idle; in higher states the running
      // action continues, and State4 later routes to State0 because targets is null.
      if (state <= State3) {
        state = State0;
        setAction(ConvertAnimName("idle"));
      }
    }
  }

  void findEnemyInArea()
  {
    // The target is cleared first, so a search that finds nothing leaves the unit without one.
    targets = null;
    
    float cur_length = GMath.Instance.GetLength(transform.localPosition, runs.guarder.transform.localPosition);
    // No search happens while the unit is more than 300 from the guarder.
    if (cur_length > 300) {
      return;
    }

    float old_length = 10000f;

    GameObject[] objs = GameObject.FindGameObjectsWithTag("Mob");
    foreach (GameObject go in objs) {
      GEnemy ge = go.GetComponent<GEnemy>();
      cur_length = GMath.Instance.GetLength(transform.localPosition, ge.transform.localPosition);
	  // Picks the nearest Mob within 200, e.g. mobs at 150 and 180 give the one at 150; old_length
	  // starts at 10000, so the first mob under 200 always qualifies.
	  if (cur_length  < 200 && cur_length < old_length) {
        targets = ge;
        old_length = cur_length;
      }
    }

    if (targets != null) {
      state = State2;
    }
  }

  void initialize_position(Vector2 pos)
  {
    listPath.Clear();
    state = State0;
    Define.Instance.setPosition(transform, pos.x, pos.y);
    setAction(ConvertAnimName("idle"));
  }

  public void revival_step()
  {
    // Restores full HP and gauge, and sets life back from -1 to 0 so step resumes processing.
    m_hpGage.value = 1;
    targets = null;
    chp = mhp;
    life = 0;
    state = State0;
    setAction("idle00");
    runs.play_wave("revival");

    mAnim.SetMeshColor(Color.white);
    runs.addAnimateEffect("Die_smalll", EF_ANIMATE, transform.localPosition, "die");
  }

  void Update()
  {
    step(Time.deltaTime);
    UpdateActionAnim();
    
    // Counts down to 0; setDamagePointWithPoint starts it at 0.2 s on a hit.
    m_damageTimer -= Time.deltaTime;
    if (m_damageTimer <= 0)
    {
      m_damageTimer = 0;
    }

    if (m_damageTimer > 0)
    {
      // The blue-channel checks make each colour change happen once per tint period instead of
      // every frame: the red tint is applied only while the mesh is still white, and white returns
      // only while it is tinted.
      if (mAnim.mMeshColor.b >= 1)
      {
        mAnim.SetMeshColor(new Color(1,0.4f,0.4f));
      }
    }
    else
    {
      if (mAnim.mMeshColor.b < 0.5f)
      {
        mAnim.SetMeshColor(Color.white);
      }
    }
    
    if (potential != null)
    {  		 
      // potential is shown while the potential timer is above zero and hidden when it is exactly
      // zero.
      if (runs.GetPotentialtimer() == 0 && potential.activeSelf)
      {
        potential.SetActive(false);
      }
      else if (runs.GetPotentialtimer() > 0 && !potential.activeSelf)
      {
        	potential.SetActive(true);
      }
    }

    // AutoRecoveryHP is called whenever life is not negative, even when step returned early; the
    // gauge is refreshed only when the integer part of chp changes, e.g. 99.6 to 100.1 refreshes
    // it but 99.2 to 99.6 does not.
    int oldhp = (int)chp;
		if (life >= 0)
			AutoRecoveryHP(Time.deltaTime, 0.5f);
		if (oldhp != (int)chp) {
      m_hpGage.value = chp / mhp;
		}
  }

  int step(float et)
  {
    if(runs.gamestate != GameRuns.EState.ST_RUNNING) {
      return 0;
    }

    if (life < 0) {
      return 0;
    }

    if (m_damaged > 0) {
      m_damaged -= et;
      if (m_damaged <= 0) {
        m_damaged = 0;
      }
    }

    // Order matters here: m_damaged keeps counting down while AI is disabled, but skill cooldowns,
    // movement and attacks do not advance.
    if (isDisableAI == true) {
      return 0;
    }

    // A skill at level 0 never charges, so its cooltime stays 0 and SetAttackAction can never
    // choose it.
    if (Define._Hero2GigaSmashLv > 0) {
      cooltime[0] += et;
    }

    if (cooltime[0] > coolmaxs[0]) {
      cooltime[0] = coolmaxs[0];
    }

    if (Define._Hero2TeraBreakLv > 0) {
      cooltime[1] += et;
    }

    if (cooltime[1] > coolmaxs[1]) {
      cooltime[1] = coolmaxs[1];
    }

    Vector3 cur_point = transform.localPosition;

    switch (state)
    {
      case State0:
        findEnemyInArea();
        if (targets != null) {
          break;
        }

        // Within 5 units of backupR the unit stays put and copies the player's facing; otherwise
        // it plans a path there and starts walking toward the first waypoint.
        if (GMath.Instance.GetLength(runs.guarder.backupR, transform.localPosition) > 5) {
          findPath(runs.guarder.backupR);
          if (listPath.Count > 0) {
            target_cp = listPath[0];
            listPath.RemoveAt(0);
            state = State1;
            vdirect = findDirection(target_cp);

            setAction(ConvertAnimName("move"));
          }
        }
        else {
          if (runs.player.direction != direction) {
            direction = runs.player.direction;
            setAction(ConvertAnimName("idle"));
          }
        }
        break;

      case State1:
        if (targets != null) {
          break;
        }

        // Speed is the base speed plus the MoveSpeed table's att, scaled by any nonzero
        // potentialpower, e.g. 0 + 120 with power 1.5 gives 180 per second.
        float temp_speed = speed + _MoveSpeed[Define._Hero2MoveSpeedLv].att;
        if( runs.potentialpower != 0 ) { temp_speed *= runs.potentialpower; }

        float old_len = GMath.Instance.GetLength(cur_point, target_cp);
        cur_point.x += vdirect.x * temp_speed * et;
        // y is subtracted, so vdirect's y axis points opposite to localPosition's y.
        cur_point.y -= vdirect.y * temp_speed * et;

        float now_len = GMath.Instance.GetLength(cur_point, target_cp);
        // A waypoint counts as reached within 6 units or once the distance starts growing, which
        // catches overshoot at high speed; the unit then snaps to it and searches for enemies
        // again.
        if (now_len < 6 || now_len > old_len) {
          cur_point = target_cp;
          findEnemyInArea();

          if (state == State2) {
            break;
          }
          
          if (listPath.Count < 1) {
            state = State0;
            setAction(ConvertAnimName("idle"));
            break;
          }

          Vector2 last_vp = listPath[listPath.Count - 1];
          float dest_len = GMath.Instance.GetLength(runs.guarder.backupR, last_vp);
          int mintile = GStage.Instance.GetTileWidth();
		  // If the path's final waypoint is at least one tile plus 10 from backupR (42 with
		  // 32-wide tiles), the guarder has moved, so State0 plans a new path on the next frame.
		  if (dest_len >= mintile + 10) { state = State0; break; }
          
          target_cp = listPath[0];
          listPath.RemoveAt(0);
          vdirect = findDirection(target_cp);
          setAction(ConvertAnimName("move"));
        }
        break;

      // 공격
      case State2:
        if (targets != null) {
          // Any path back to the guarder is discarded once a target exists.
          listPath.Clear();

          float len = GMath.Instance.GetLength(targets.transform.localPosition, transform.localPosition);
          // Attacks when the truncated distance is within rangeNorm + 8, e.g. with rangeNorm 50 a
          // distance of 58.9 truncates to 58 and attacks.
          if ((int)len <= (rangeNorm + 8)) {
            findDirection(targets.transform.localPosition);
            SetAttackAction();
          }
          else {
            findPath(targets.transform.localPosition);
            // If findPath yields no waypoints, the state stays State2 and the check repeats on the
            // next frame.
            if (listPath.Count > 0) {
              target_cp = listPath[0];
              listPath.RemoveAt(0);
              state = State3;
              vdirect = findDirection(target_cp);
              setAction(ConvertAnimName("move"));
            }
          }
        }
        else {
          state = State0;
          setAction(ConvertAnimName("idle"));
        }
        break;

      case State3:
        if (targets != null) {
          float len = GMath.Instance.GetLength(transform.localPosition, targets.transform.localPosition);
          if ((int)len <= (rangeNorm + 8)) {
            findDirection(targets.transform.localPosition);
            SetAttackAction();
          }
          else {
            float temp_speed2 = speed + _MoveSpeed[Define._Hero2MoveSpeedLv].att;
            if (runs.potentialpower > 0) { temp_speed2 *= runs.potentialpower; }

            float old_len2 = GMath.Instance.GetLength(transform.localPosition, target_cp);
            cur_point.x += vdirect.x * temp_speed2 * et;
            cur_point.y -= vdirect.y * temp_speed2 * et;

            float now_len2 = GMath.Instance.GetLength(cur_point, target_cp);
            if (now_len2 < 6 || now_len2 > old_len2) {
              cur_point = target_cp;

              // Running out of waypoints returns to State2, which either attacks or plans a fresh
              // path.
              if (listPath.Count < 1) {
                state = State2;
                setAction(ConvertAnimName("idle"));
                break;
              }

              Vector2 last_vp = listPath[listPath.Count - 1];
              float last_len = GMath.Instance.GetLength(targets.transform.localPosition, last_vp);
              int mintile = GStage.Instance.GetTileWidth();
              // With 32-wide tiles, a final waypoint 64 or more from the target replans, one over
              // 42 but under 64 sends the unit straight at the target and drops the path, and one
              // at 42 or less continues to the next waypoint.
              if (last_len >= (mintile * 2)) {
                findPath(targets.transform.localPosition);
              }
              else if (last_len > (mintile + 10)) { // 적 몹 직통
                target_cp = targets.transform.localPosition;
                listPath.Clear();
              }
              else {
                target_cp = listPath[0];
                listPath.RemoveAt(0);
              }

              vdirect = findDirection(target_cp);
              setAction(ConvertAnimName("move"));
            }

            transform.localPosition = cur_point;
          }
        }
        else {
          setAction(ConvertAnimName("idle"));
          state = State0;
        }
        break;

      case State4:
        // Resetting the flag here makes each trigger deal damage only once; cdmgp is -1 only
        // during a StartLastAttack hit and is set back to 0 afterwards.
        if (m_isStartAttack > 0) {
          if (m_isStartAttack > 1) {
            cdmgp = -1;
          }
          m_isStartAttack = 0;
          atkCount += 1;

          if (m_aniname.Contains("skill01")) {
            // TeraBreak damage is a fifth of its table value, rounded, e.g. 123 gives 25; a normal
            // attack uses half the base att, e.g. 45 gives 22.5.
            atkp = Mathf.RoundToInt(_TeraBreak[Define._Hero2TeraBreakLv].att / 5f);
          }
          else if (m_aniname.Contains("skill00")) {
            atkp = _GigaSmash[Define._Hero2GigaSmashLv].att;
          }
          else {
            atkp = _BaseInfo[Define._Hero2GradeLv].att / 2f;
          }

          // Any nonzero potentialpower scales every kind of hit.
          if (runs.potentialpower != 0) {
            atkp = atkp * (runs.potentialpower);
          }

          if (m_aniname.Contains("skill01")) {
            runs.didAttackEnemysToSkill(this, true, true, 187, false);
          }
          else {
            bool is_normal = m_aniname.Contains("skill") ? false : true;
            // atkCount is static, so the even/odd alternation is shared by every instance of this
            // class.
            runs.didAttackEnemys(this, true, atkCount % 2 == 0 ? true : false, is_normal);
          }
          cdmgp = 0;
        }

        // EndAttack returns the unit to State2 to attack or chase again, or to State0 if the
        // target is gone.
        if (m_isEndAttack) {
          m_isEndAttack = false;
          setAction(ConvertAnimName("idle"));
          if (targets == null) {
            state = State0;
          }
          else {
            state = State2;
          }
        }

        break;

      case State5:
        if (m_isEndDamage == true) {
          state = State0;
        }
        break;

      default:
        break;
    }

    transform.localPosition = cur_point;
    return 0;
  }

  void SetAttackAction()
  {
    int nSkillNo = 0;
    // A skill is ready when its charge is positive and at the max; when both are ready, each is
    // picked half the time.
    if (cooltime[0] > 0 && cooltime[0] >= coolmaxs[0] && cooltime[1] > 0 && cooltime[1] >= coolmaxs[1]) {
      nSkillNo = Random.Range(0, 100) < 50 ? 1 : 2;
    }
    else if (cooltime[0] > 0 && cooltime[0] >= coolmaxs[0]) {
      nSkillNo = 1;
    }
    else if (cooltime[1] > 0 && cooltime[1] >= coolmaxs[1]) {
      nSkillNo = 2;
    }

    // One roll decides whether the chosen skill fires, e.g. a SkillInvoke att of 30 fires
    // GigaSmash on rolls 0 to 29, a 30% chance; a failed roll plays a normal attack and leaves the
    // cooldown full, so the skill is tried again on the next attack.
    int rand = Random.Range(0, 100);
    if (nSkillNo == 1) {
      if (rand < _SkillInvoke[Define._Hero2SkillInvokeLv].att) {
        cooltime[0] = 0;
        setAction(ConvertAnimName("skill00_"));
      }
      else { setAction(ConvertAnimName("attack")); }
    }
    else if (nSkillNo == 2) {
      if (rand < _SkillInvoke[Define._Hero2SkillInvokeLv].hp) {
        cooltime[1] = 0;
        setAction("skill01");
      }
      else { setAction(ConvertAnimName("attack")); }
    }
    else {
      setAction(ConvertAnimName("attack"));
    }

    // Every outcome moves to State4, which waits for the animation's triggers.
    state = State4;
  }

  public override int setDamagePoint(GClient atk)
  {
    // Uses the attacker's atkp truncated to an int.
    return setDamagePointWithPoint((int)atk.atkp);
  }

  public override int setDamagePointWithPoint(int apoint)
  {     
    // Hits on a dead unit are ignored and return 0.
    if (chp <= 0) {
      return 0;
    }

    // The first hit while m_damaged is 0 sets it to 1, which step then counts down, and shows the
    // damaged marker.
    if (m_damaged == 0) {
      m_damaged = 1;
      if (!m_objDamaged.activeSelf) {
        m_objDamaged.SetActive(true);
      }
    }

    int net = apoint;
    // Negative damage is replaced by 2.
    if (net < 0) {
      net = 2;
    }

    chp -= net;
    // On death the gauge goes to 0, life -1 stops step, the unit moves to _StartPosition with z
    // derived from y, and a grave is spawned there with the guarder's revival time; only this case
    // returns 1.
    if (chp <= 0) {
      m_hpGage.value = 0;
      chp = 0;
      life = -1;
      float revivalTime = runs.guarder.getRevivalTime();
      runs.play_wave("pong");
      transform.localPosition = new Vector3(_StartPosition.x, _StartPosition.y, 0);

      GObject.SetObjectZPosition(this.gameObject);

      GameObject ggo = Instantiate(Resources.Load("Prefabs/HeroGrave")) as GameObject;
      GHeroGrave grave = ggo.GetComponent<GHeroGrave>();
      grave.transform.localPosition = transform.localPosition;
      grave.initialize(this, revivalTime);

      return 1;
    }

    // The 0.2 s tint starts only when none is running, so rapid hits do not extend it.
    if (m_damageTimer == 0) {
      m_damageTimer = 0.2f;
    }
    
    m_hpGage.value = chp / mhp;
    return 0;
  }

  public override void resetChar()
  {
    // Resets HP to max and life to 0 without touching the gauge or the state.
    chp = getMaxHP();
    life = 0;
  }

  public override float getMaxHP()
  {
    return mhp;
  }

  public override void setAction(string iaction)
  {
    base.setAction(iaction);
    flipAnimation();
  }

  public override void userTriggerEvent(SmoothMoves.UserTriggerEvent evt)
  {
    // Triggers only set flags, and State4 applies damage on the next step; a StartLastAttack
    // during skill01 also shakes the camera.
    if (evt.tag == "StartAttack") {
      m_isStartAttack = 1;
    }
    else if (evt.tag == "StartLastAttack") {
      m_isStartAttack = 2;
      if (m_aniname.Contains("skill01")) {
        runs.RunCameraShake(0);
      }
    }
    else if (evt.tag == "EndAttack") {
      m_isEndAttack = true;
    }
  }
}
