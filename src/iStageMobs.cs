/// <summary>
/// One wave of a stage table: the two alternating batch sizes, the seconds between batches, the
/// clear bonus, a spawn count for each mob kind, the boss kind (0 for none) and the raid wave
/// (1-based, 0 for none).
/// </summary>
public class iStageMobs
{
	public int[] crule = new int[2];
	public float regentime;
	public int clearBonus;
	public int[] regenidnr = new int[GameDefine.Define.MAX_MOBS];
	public int bossno;
	public int raidno;

	public void CopyTo(iStageMobs dest)
	{
		dest.crule = (int[])crule.Clone();
		dest.regentime = regentime;
		dest.clearBonus = clearBonus;
		dest.regenidnr = (int[])regenidnr.Clone();
		dest.bossno = bossno;
		dest.raidno = raidno;
	}
}
