/// <summary>
/// One level of a hero table row; each table fills only the fields its columns hold.
/// </summary>
public class iStat
{
	public int lv;
	public int att;
	public int hp;
	public int range;
	public int cost;
	public int cooltime;
	public int count;
	public int keeptime;
}
