/// <summary>
/// Stats of one monster kind, as CMobInfo hands them to GEnemy.
/// </summary>
public class iMobinfo
{
	public float speed;
	public float range;
	public float delay;
	public float atk;
	public float dhp;
	public float harmp;
	public float chp;
	public int coins;
}
