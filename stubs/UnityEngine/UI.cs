// Stand-in for the game engine's UI and events (UnityEngine.UI: Text, Outline, CanvasRenderer;
// UnityEngine.Events: UnityEvent). Nothing is drawn: each keeps what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class CanvasRenderer : Component {
		[NonSerialized] Color color = Color.white;
		public Color GetColor() => color;
		public void SetColor(Color c) => color = c;
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
		public Color color = Color.white;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		// Nothing is drawn: the canvas renderer's colour goes to the target over the duration.
		[NonSerialized] Color fadeFrom, fadeTo;
		[NonSerialized] float fadeTime, fadeDuration;
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
			(fadeFrom, fadeTo, fadeTime, fadeDuration) = (canvasRenderer.GetColor(), targetColor, 0, duration);
			if (duration <= 0) canvasRenderer.SetColor(targetColor);
		}
		void Update() {
			if (fadeTime >= fadeDuration) return;
			fadeTime += Time.deltaTime;
			canvasRenderer.SetColor(Color.Lerp(fadeFrom, fadeTo, fadeTime / fadeDuration));
		}
	}

	public class Outline : MonoBehaviour {
		public Color effectColor;
	}
}

namespace UnityEngine.Events {
	[Serializable]
	public class UnityEvent {
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action call) => listeners.Add(call);
		public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
	}
}
