// Each test starts from an empty scene; the engine stand-in is one per process, so tests run one at a time.
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest {
	protected SceneTest() {
		Engine.Reset();
		UnityEngine.Networking.NetworkServer.active = true;
		Random.InitState(7);
	}

	protected static void Frames(int count) => Match.Frames(count);
	protected static GameObject Make(string name, GameObject parent = null, Vector3 localPosition = default) => Arena.Make(name, parent, localPosition);
}
