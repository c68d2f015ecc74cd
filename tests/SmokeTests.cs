using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void Battle()
	{
		using (Play play = new Play())
		{
			play.ToBattle();
			play.Do("wait 2.5", "show");
			Assert.Contains("WAVE 1", play.Output);
		}
	}
}
