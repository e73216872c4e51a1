// The host's loop for a short match: frames at a fixed step with the input that a person at the
// host would give. The first player picks up the weapon, faces the second and holds Fire1 until
// the second dies, then waits for the respawn.
using System.Text.RegularExpressions;
using UIWidgets;
using UIWidgetsSamples;
using UnityEngine;

public static class Match {
	public const float Step = 1f / 60f;

	public static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.RunFrame(Step);
	}

	// Runs frames until the condition holds, at most limit frames; says whether it held.
	public static bool FramesUntil(System.Func<bool> condition, int limit) {
		for (int i = 0; i < limit && !condition(); i++) Engine.RunFrame(Step);
		return condition();
	}

	public static void Play(Arena arena, System.Action<string> print) {
		GameObject first = arena.players[0], second = arena.players[1];
		Frames(2);

		Input.SetButton("ItemPickup", true);
		Frames(1);
		Input.SetButton("ItemPickup", false);
		FramesUntil(() => first.GetComponent<BG_Inventory>().getItem(false) != null, 10);
		print("Picked up: " + first.GetComponent<BG_Inventory>().getItem(false)?.name);

		Vector3 target = second.transform.position;
		first.transform.LookAt(new Vector3(target.x, first.transform.position.y, target.z));
		Input.SetButton("Fire1", true);
		int shots = 0;
		FramesUntil(() => {
			foreach (projectileDealDamage p in Object.FindObjectsOfType<projectileDealDamage>())
				if (p.name.EndsWith("(Clone)")) { p.name = "Boolet " + ++shots; print("Shot " + shots + " from " + p.transform.position); }
			return !second.GetComponent<playerLife>().isAlive;
		}, 600);
		Input.SetButton("Fire1", false);
		Frames(1);

		FramesUntil(() => second.GetComponent<playerLife>().isAlive, 6 * 60);
		Frames(1);
		foreach (string row in Scoreboard(arena)) print("Scoreboard: " + row);
		foreach (GameObject player in arena.players) {
			var life = player.GetComponent<playerLife>();
			print(player.GetComponent<SetupLocalPlayer>().playerName + ": health " + life.currenthealth + " at " + player.transform.position);
		}
		print("Kill feed: " + string.Join(" | ", KillFeed(arena)));
	}

	/// <summary>The texts of the kill notices shown, without their colour tags.</summary>
	public static List<string> KillFeed(Arena arena) {
		var feed = new List<string>();
		foreach (Notify n in Object.FindObjectsOfType<Notify>(true))
			if (n.gameObject != arena.notifyTemplate) feed.Add(Plain(n.text.text));
		return feed;
	}

	/// <summary>The scoreboard's shown rows, in order: name, kills, deaths, kills/deaths.</summary>
	public static List<string> Scoreboard(Arena arena) {
		var rows = new List<string>();
		foreach (KillBoardTableRowComponent row in arena.killBoardTable.Container.GetComponentsInChildren<KillBoardTableRowComponent>())
			rows.Add(string.Join(" ", Plain(row.Cell01Text.text), row.Cell02Text.text, row.Cell03Text.text, row.Cell04Text.text));
		return rows;
	}

	static string Plain(string text) => Regex.Replace(text, "<[^>]*>", "");
}
