/*
 * Scoreboard list view whose rows hold one string and three numeric cells. On Start it finds the
 * object tagged MasterControl, takes its MatchRecord and registers itself there. Each later enable
 * asks that record to rebuild the score table. Row data and the highlight, select and default
 * colors are passed straight to the row component.
 */
using UnityEngine;


namespace UIWidgetsSamples
{
    using System;
    using UIWidgets;
    using UnityEngine.UI;

    /// <summary>
    /// Serializable so rows can be stored and edited in the inspector; Cell01 is text, Cell02 and
    /// Cell03 are whole numbers, and Cell04 is a decimal value.
    /// </summary>
    [Serializable]
    public class KillBoardTableRow
    {
        [SerializeField]
        public string Cell01;

        [SerializeField]
        public int Cell02;

        [SerializeField]
        public int Cell03;

        [SerializeField]
        public float Cell04;
    }

    public class KillBoardTable : ListViewCustom<KillBoardTableRowComponent, KillBoardTableRow>
    {
        public MatchRecord records;

        private void Start()
        {
            // Requires an object tagged MasterControl with a MatchRecord component in the scene.
            records = GameObject.FindGameObjectWithTag("MasterControl").GetComponent<MatchRecord>();
            records.killBoardTable = this;
        }

        private void OnEnable() // when scoreboardTunure is enabled!
        {
            // A board shown when the scene loads is enabled before Start has found its record.
            if (records != null)
                records.setupScoreTable();
        }

        protected override void SetData(KillBoardTableRowComponent component, KillBoardTableRow item)
        {
            component.SetData(item);
        }

        #region IStylable implementation

        /// <summary>
        /// Each coloring override fades the row component to the list's matching foreground and
        /// background colors over FadeDuration.
        /// </summary>
        protected override void HighlightColoring(KillBoardTableRowComponent component)
        {
            component.Coloring(HighlightedColor, HighlightedBackgroundColor, FadeDuration);
        }

        protected override void SelectColoring(KillBoardTableRowComponent component)
        {
            component.Coloring(SelectedColor, SelectedBackgroundColor, FadeDuration);
        }

        protected override void DefaultColoring(KillBoardTableRowComponent component)
        {
            component.Coloring(DefaultColor, DefaultBackgroundColor, FadeDuration);
        }

        #endregion
    }
}
