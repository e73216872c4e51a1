/*
 * Plays the example match on a two-player arena and checks the pickup, the single kill, the
 * scoreboard and the victim's respawn at full health on a spawn point.
 */
using UnityEngine;
using Xunit;

public class MatchTests : SceneTest {
	[Fact]
	public void TheExampleMatchEndsWithOneKillAndTheVictimRespawned() {
		Arena arena = Two();
		var lines = new List<string>();
		Match.Play(arena, lines.Add);

		Assert.Contains("Picked up: Blaster(Clone)", lines);
		Assert.Contains(lines, l => l.StartsWith("Shot 1 from"));
		Assert.Equal(new[] { "Blue was killed by Red" }, Match.KillFeed(arena));
		Assert.Equal(new[] { "Red 1 0 0", "Blue 0 1 0" }, Match.Scoreboard(arena));
		var victim = arena.players[1];
		Assert.Equal(100, victim.GetComponent<playerLife>().currenthealth);
		Assert.Contains(arena.spawnPoints, p => p.transform.position == victim.transform.position);
		Assert.Empty(Engine.Errors);
	}
}
