// Each test starts from an empty scene; the engine stand-in is one per process, so tests run one at a time.
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest {
	protected SceneTest() {
		Engine.Reset();
		UnityEngine.Networking.NetworkServer.active = true;
		Random.InitState(7);
	}

	protected static Arena Two() => Arena.Build(("Red", Color.red), ("Blue", Color.blue));
	protected static void Frames(int count) => Match.Frames(count);
	// What the scripts print while act runs.
	protected static string Logged(System.Action act) {
		var old = System.Console.Out;
		var w = new System.IO.StringWriter();
		System.Console.SetOut(w);
		try { act(); } finally { System.Console.SetOut(old); }
		return w.ToString();
	}
	protected static GameObject Make(string name, GameObject parent = null, Vector3 localPosition = default) => Arena.Make(name, parent, localPosition);
}
