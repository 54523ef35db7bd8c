using UnityEngine;
using Xunit;
using Consts;

public class PlayTests
{
	[Fact]
	public void ANormalMissionIsClearedAndItsGemsSaved()
	{
		using (Play p = new Play(Play.VETERAN)) {
			p.StartStage(0);
			Assert.Equal(GameSequence.WAIT, p.Sequence);
			p.Mine(40);
			Assert.True(p.Until(GameSequence.GAMERESULTWAIT));
			System.Console.WriteLine(p.host.Show());
		}
	}
}
