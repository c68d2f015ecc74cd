/*
 * Handles a dropped coin. create_coin stores its value, places it, scales it by value and starts
 * its animation. Update destroys it after 10 seconds. Once the animation's "EndAnimation" trigger
 * has fired and the player's life is above -1, it pulls the coin toward the player within 150
 * units and collects it within 50.
 */
using UnityEngine;

public class GCoin : GObject
{
	private int		mCoin;
	private float	rtimer;
	private int		m_isEndAnim;
	private Vector2 m_to = new Vector2();

public GCoin()
{
}

// Use this for initialization
void Awake ()
{
	mAnim = GetComponent<SmoothMoves.BoneAnimation>();	
	mAnim.RegisterUserTriggerDelegate(userTriggerEvent);
}

// Use this for initialization
void Start ()
{
}

public int GetCoin()
{
	return mCoin;
}

public void create_coin(string path, int idx, int xp, int yp, int gold)
{
	mCoin = gold;
	idnr = idx;
	m_isEndAnim = 0;

	GameDefine.Define.Instance.setPosition (transform, xp, yp);
	
	float sz = 1.0f;
	// Gold below 100 keeps scale 1.0; 250 gives 2.0, 350 gives 2.2, and 400 or more gives 2.5.
	if (gold >= 100) {
		if (gold < 300)
			sz = 2.0f;
		else if (gold < 400)
			sz = 2.2f;
		else
			sz = 2.5f;
	}

	this.transform.localScale = new Vector3 (sz, sz, 1);

	mAnim.Play (0);
}


// Update is called once per frame
void Update ()
{
	GameRuns gv = GameRuns.GetRuns ();
	float et = Time.deltaTime;

	rtimer += et;
	if (rtimer > 10) {
		life = -1;
		Destroy (this.gameObject);
		return;
	}

	float dd = Vector2.Distance(gv.player.transform.localPosition, this.transform.localPosition);

	if (m_isEndAnim > 0 && gv.player.life > -1) {
		if (dd < 50) {
			life = -1;
			GameRuns.GetRuns ().GettingGold (mCoin);
			Destroy (this.gameObject);
		}
		else if (dd < 150) {
			Vector3 cp = this.transform.localPosition;

			m_to.x = gv.player.transform.localPosition.x - cp.x;
			m_to.y = gv.player.transform.localPosition.y - cp.y;
			m_to.Normalize ();

			// The coin moves at 700 units per second along the normalized direction to the player.
			cp.x += m_to.x * 700 * et;
			cp.y += m_to.y * 700 * et;
			this.transform.localPosition = cp;
		}
	}
}


public override void userTriggerEvent( SmoothMoves.UserTriggerEvent evt )
{		
	if (evt.tag == "EndAnimation") {
		m_isEndAnim = 1;
	}
}

}
