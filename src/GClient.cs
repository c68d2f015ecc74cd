/*
 * Base type for moving characters. Awake sets default speed, range, attack delay and full hit
 * points, and create_client puts the unit on a tile centre. findDirection turns a target point
 * into one of eight direction codes, which then drive ConvertAnimName, flipAnimation and the
 * collider shape. findPath fills listPath with tile-centre waypoints from the stage's search.
 * Changing animation takes two calls: setAction records the wanted clip, and UpdateActionAnim
 * plays it. The damage and reset methods are virtual and here return zero or do nothing.
 */
using UnityEngine;

public class GClient : GObject
{
	public const int MAX_MOB_IDNR = 20000;
	/// <summary>
	/// These ids lie beyond MAX_MOB_IDNR and work out to 30000 and 40000.
	/// </summary>
	public const int IDNR_COIN = (MAX_MOB_IDNR + 10000);
	public const int IDNR_METEO = (MAX_MOB_IDNR + 20000);
	public const int State0 = 0, State1 = 1, State2 = 2, State3 = 3, State4 = 4, State5 = 5;
	public static class EState { public const int ATK = 2; }

	public float speed;
	public float atkp;
	public float attPower;

	public float cdmgp;
	public float mdmgp;

	public float charm;	// class armor
	public float mharm;	// magician armor

	public float chp;
	public float mhp;

	public int direction;
	public int state;

	public float rangeNorm;
	public float delayAttime;	// attack 
	public float timer;	// attack 

	public float m_damaged;

	public Vector3 backupL = new Vector3 ();
	public Vector3 backupR = new Vector3 ();

protected Vector3 target_cp;
protected GEnemy targets;
protected bool isDisableAI = false;

public Vector3 vdirect = new Vector3 ();
protected System.Collections.Generic.List<Vector2> listPath = new System.Collections.Generic.List<Vector2>();

protected string	m_aniname;
protected string	m_aninameBe;
protected float 	m_damageTimer = 0;

public GClient()
{
}

void Awake()
{
	speed = 30;
	rangeNorm = 40;
	delayAttime = 0.65f;

	atkp = 4.5f;
	mdmgp = 10;

	chp = mhp = 30;
}

// Use this for initialization
void Start ()
{
}

void OnDestroy()
{
	listPath = null;
}

public virtual void create_client(string path, int idx, int xp, int yp)
{
	int tw = GStage.Instance.GetTileWidth ();

	idnr = idx;
	// Snaps to the tile centre, y rounded down as it is negative: xp 70, tw 32 gives 2*32+16 = 80.
	GameDefine.Define.Instance.setPosition (transform, (xp / tw) * tw + tw / 2, Mathf.FloorToInt((float)yp / tw) * tw + tw / 2);
}

public GEnemy GetEnemyTarget()
{
	return targets;
}

public virtual void CheckTargetDestroy(GEnemy enemy)
{
}

public void SetEnemyTarget(GEnemy db)
{
	targets = db;
}

protected void SetZPosition()
{
	SetObjectZPosition (gameObject);
}

/// <summary>
/// Per is a percentage of max HP restored per unit of et. With mhp 30, per 10 and et 0.5, chp rises
/// by 1.5, and the result is clamped at mhp.
/// </summary>
protected void AutoRecoveryHP(float et, float per)
{
	if (chp < mhp)
	{
		float amp = mhp * (per * 0.01f);

		chp += amp * et;
		if (chp >= mhp)
			chp = mhp;
	}
}

protected virtual void flipAnimation()
{
	Vector3 scale = mAnim.transform.localScale;

	// Codes 6 to 8 face right (see GetVectorDirection), so they mirror the sprite. ConvertAnimName
	// gives them the same clips as codes 4, 3 and 2.
	scale.x = direction > 5 ? -1 : 1;
	mAnim.transform.localScale = scale;
}

public virtual void setAction(string iaction)
{
	if (mAnim != null) // For own characters
	{
		// This only records the request, so calling it every frame with the same name does not
		// restart the clip.
		if (iaction != m_aninameBe)
		{
			m_aninameBe = iaction;
		}
	}
}

protected void UpdateActionAnim()
{
	if (mAnim != null) // For own characters
	{
		// The clip plays only when the request differs from the one already playing.
		if (m_aniname != m_aninameBe)
		{
			m_aniname = m_aninameBe;
			mAnim.Play(m_aniname);
		}
	}
	SetZPosition();
}
	
public string ConvertAnimName(string strName)
{
	int idx = direction - 1;

	if (direction == 6)
		idx = 3;
	else if (direction == 7)
		idx = 2;
	else if (direction == 8)
		idx = 1;

	// The index is padded to two digits, so direction 7 gives strName + "02", the same clip as
	// direction 3, mirrored by flipAnimation.
	return strName + idx.ToString("D2");
}
	
// Update is called once per frame
void Update ()
{
}

public Vector3 GetVectorDirection ()
{
	if (direction == 1) {	// down
		return new Vector3 (0, -1, 0);
	}
	else if (direction == 2) {	// down-left
		return new Vector3 (-0.5f, -0.5f, 0);
	}
	else if (direction == 3) {
		return new Vector3 (-1, 0, 0);
	}
	else if (direction == 4) {
		return new Vector3 (-0.5f, 0.5f, 0);
	}
	else if (direction == 5) {	// up
		return new Vector3 (0, 1, 0);
	}
	else if (direction == 6) {	// right-up
		return new Vector3 (0.5f, 0.5f, 0);
	}
	else if (direction == 7) {
		return new Vector3 (1, 0, 0);
	}
	else {
		return new Vector3 (0.5f, -0.5f, 0);
	}
}

public virtual Vector2 findDirection(Vector3 cp)
{
	Vector2 pp2D;
	
	pp2D = new Vector2();
	pp2D.x = cp.x - transform.localPosition.x;
	// The y difference is negated before the angle is measured against (-1, 0).
	pp2D.y = -(cp.y - transform.localPosition.y);
	pp2D.Normalize();
	
	float eangle = GMath.Instance.GetAngleCGPoints (pp2D, new Vector2(-1, 0));
	int iangle = GMath.Instance.ToDegree (eangle);
	
	if (iangle < 0)
		iangle += 360;
	
	// The sectors are tested in order. Code 5 covers 65 to 114, 6 covers 115 to 159, 7 covers 160
	// to 204, 8 covers 205 to 249, 1 covers 250 to 294 and 2 covers 295 to 339. Code 4 is left
	// with 25 to 64, and every other angle becomes 3.
	if (iangle >= (90-25) && iangle < (90+25))
		direction = 5;
	else if (iangle >= (135-20) && iangle < (135+25))
		direction = 6;
	else if (iangle >= (180-20) && iangle < (180+25))
		direction = 7;
	else if (iangle >= (225-20) && iangle < (225+25))
		direction = 8;
	else if (iangle >= (270-20) && iangle < (270+25))
		direction = 1;
	else if (iangle >= (315-20) && iangle < (315+25))
		direction = 2;
	else if (iangle >= (45-20) && iangle < (45+25))
		direction = 4;
	else
		direction = 3;

	// The collider is reshaped only when idnr is 10 or more, using the per-kind table indexed by
	// direction 1 to 8 as 0 to 7.
	if (this.collider != null && idnr >= 10)
	{
		BoxCollider bc = (BoxCollider)collider;

		bc.center = CMobCollider.Instance.m_arrCollider[kind].center[direction-1];
		bc.size = CMobCollider.Instance.m_arrCollider[kind].size[direction-1];
	}

	return pp2D;
}

public void findPath(Vector3 tp)
{
	int tw = GStage.Instance.GetTileWidth ();
	Vector2 pp2D = new Vector2(tp.x - transform.localPosition.x, tp.y - transform.localPosition.y);

	// A target within one tile skips the search and leaves the previous listPath in place.
	if (pp2D.magnitude <= tw)
		return;

	listPath.Clear();

	iNode node;
	// Positions become tile indices, rounded down so that a negative y lands in the row that maps
	// back to it below; the target's x is truncated to int first.
	node = GStage.Instance.findPath((int)(transform.localPosition.x / tw), Mathf.FloorToInt(transform.localPosition.y / tw), (int)tp.x / tw, Mathf.FloorToInt(tp.y / tw));
	
	// retrieve the shortest path
	if (node != null)
	{	
		// Following prev links and inserting each node at the front puts the list in chain order.
		// Node (2, 3) with tw 32 becomes (80, -80).
		for( ;node!=null; node = node.prev)
			listPath.Insert(0, new Vector2 (node.x*tw+tw/2, -node.y*tw+tw/2));
		
		// The chain's first node is dropped, so the path starts at the next waypoint.
		listPath.RemoveAt(0);
	}	
}

public virtual float getMaxHP()
{
	return mhp;
}

public virtual int setDamagePoint(GClient atk)
{
	return 0;
}

public virtual int setDamagePointWithPoint(int apoint)
{
	return 0;
}

public virtual void resetChar ()
{
}

}
