/*
 * Steps scripts frame by frame in a scene: an enableAfterDelay hides its targets, shows them after
 * its delay, and then removes only its own component, and a BG_UI_LayoutGroup spaces its children
 * by its offsets.
 */
using UnityEngine;
using Xunit;

public class CoreTests : SceneTest {
	[Fact]
	public void EnableAfterDelayHidesThenShowsAndRemovesOnlyItself() {
		GameObject thing = Make("Thing");
		GameObject holder = Make("Holder");
		var delay = holder.AddComponent<enableAfterDelay>();
		delay.thingsToEnable = new[] { thing };
		delay.secondsOfDelay = 0.5f;
		Frames(1);
		Assert.False(thing.activeSelf);
		// 21 frames (about 0.35 s) is still under the 0.5 s delay, and 36 frames (about 0.6 s) is
		// past it.
		Frames(20);
		Assert.False(thing.activeSelf);
		Frames(15);
		Assert.True(thing.activeSelf);
		Assert.Null(holder.GetComponent<enableAfterDelay>());
		Assert.True(holder);
	}

	[Fact]
	public void LayoutGroupPlacesChildrenAndPicksUpALaterOne() {
		GameObject group = Make("Group");
		group.AddComponent<BG_UI_LayoutGroup>().offsets = new Vector3(0, -2, 0);
		Make("A", group);
		Make("B", group);
		Frames(1);
		Assert.Equal(new Vector3(0, -2, 0), group.transform.GetChild(1).localPosition);
		GameObject late = Make("C", group, new Vector3(5, 5, 5));
		Frames(1);
		Assert.Equal(new Vector3(0, -4, 0), late.transform.localPosition);
	}
}
