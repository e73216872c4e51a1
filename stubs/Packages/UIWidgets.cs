// Stand-in for the UI widgets asset package (UIWidgets): a progress bar, a notification that hides
// itself, and a list view that shows one row component per item of its data source.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgets {
	public class Progressbar : MonoBehaviour {
		public int Value;
	}

	public class Notify : MonoBehaviour {
		public Text text;
		public float HideDelay = 3f;
		float shownFor;

		// A copy of this template, beside it.
		public Notify Template() {
			Notify copy = Instantiate(this);
			copy.transform.SetParent(transform.parent);
			return copy;
		}

		public void Show(string message) {
			text.text = message;
			shownFor = 0;
			gameObject.SetActive(true);
		}

		void Update() {
			shownFor += Time.deltaTime;
			if (shownFor >= HideDelay) gameObject.SetActive(false);
		}
	}

	public interface IResizableItem {
		GameObject[] ObjectsToResize { get; }
	}

	public class ListViewItem : MonoBehaviour {
		public int Index;
	}

	public class ObservableList<T> {
		readonly List<T> items = new List<T>();
		internal event Action OnChange;
		public int Count => items.Count;
		public T this[int index] => items[index];
		public void Add(T item) { items.Add(item); OnChange?.Invoke(); }
		public void Sort(Comparison<T> comparison) { items.Sort(comparison); OnChange?.Invoke(); }
		public void Clear() { items.Clear(); OnChange?.Invoke(); }
	}

	public class ListViewCustom<TComponent, TItem> : MonoBehaviour where TComponent : ListViewItem {
		// The row template and the object that holds the rows, set by the scene.
		public TComponent DefaultItem;
		public Transform Container;
		public Color DefaultColor = Color.black, DefaultBackgroundColor = Color.white;
		public Color HighlightedColor = Color.black, HighlightedBackgroundColor = Color.white;
		public Color SelectedColor = Color.black, SelectedBackgroundColor = Color.white;
		public float FadeDuration;
		ObservableList<TItem> dataSource;
		readonly List<TComponent> rows = new List<TComponent>();

		public ObservableList<TItem> DataSource {
			get {
				if (dataSource == null) {
					dataSource = new ObservableList<TItem>();
					dataSource.OnChange += UpdateView;
				}
				return dataSource;
			}
		}

		public void Clear() => DataSource.Clear();

		void UpdateView() {
			while (rows.Count < dataSource.Count) {
				TComponent row = Instantiate(DefaultItem);
				row.transform.SetParent(Container != null ? Container : transform);
				rows.Add(row);
			}
			for (int i = 0; i < rows.Count; i++) {
				bool shown = i < dataSource.Count;
				rows[i].gameObject.SetActive(shown);
				if (!shown) continue;
				rows[i].Index = i;
				SetData(rows[i], dataSource[i]);
				DefaultColoring(rows[i]);
			}
		}

		protected virtual void SetData(TComponent component, TItem item) { }
		protected virtual void HighlightColoring(TComponent component) { }
		protected virtual void SelectColoring(TComponent component) { }
		protected virtual void DefaultColoring(TComponent component) { }
	}
}
