/*
 * Displays one row of the kill board in a UIWidgets list. SetData copies a KillBoardTableRow into
 * four Text cells. CellClicked logs the value of the cell it is named after. Coloring fades the
 * text towards a given colour, and ObjectsToResize hands the cells' parent objects to the resizing
 * logic.
 */
using UIWidgets;

using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
    public class KillBoardTableRowComponent : ListViewItem, IResizableItem
    {
        [SerializeField]
        public Text Cell01Text;

        [SerializeField]
        public Text Cell02Text;

        [SerializeField]
        public Text Cell03Text;

        [SerializeField]
        public Text Cell04Text;

        /// <summary>
        /// Holds the last row passed to SetData; CellClicked reads it, so it needs SetData to have
        /// run first.
        /// </summary>
        private KillBoardTableRow Item;

        /// <summary>
        /// Stays false until the first Coloring call, so that first call switches colour at once
        /// instead of fading.
        /// </summary>
        protected bool IsColorSetted;

        public GameObject[] ObjectsToResize
        {
            get
            {
                // Returns the parents of the Text components, the cell containers, in a new array
                // on every read.
                return new GameObject[] { Cell01Text.transform.parent.gameObject,
                                          Cell02Text.transform.parent.gameObject,
                                          Cell03Text.transform.parent.gameObject,
                                          Cell04Text.transform.parent.gameObject };
            }
        }

        public void SetData(KillBoardTableRow item)
        {
            Item = item;

            Cell01Text.text = Item.Cell01;
            Cell02Text.text = Item.Cell02.ToString();
            Cell03Text.text = Item.Cell03.ToString();
            // The ratio is shown in float format, so 3 kills and 2 deaths appear as 1.5.
            Cell04Text.text = Item.Cell04.ToString();
        }

        public void CellClicked(string cellName)
        {
            Debug.Log(string.Format("clicked row {0}, cell {1}", Index, cellName));

            // Names must match exactly; any other name goes to the default branch.
            switch (cellName)
            {
                case "Cell01":
                    Debug.Log("cell value: " + Item.Cell01);
                    break;
                case "Cell02":
                    Debug.Log("cell value: " + Item.Cell02);
                    break;
                case "Cell03":
                    Debug.Log("cell value: " + Item.Cell03);
                    break;
                case "Cell04":
                    Debug.Log("cell value: " + Item.Cell04);
                    break;
                default:
                    Debug.Log("cell value: <unknown cell>");
                    break;
            }
        }

        public virtual void Coloring(Color primary, Color background, float fadeDuration)
        {
            // CrossFadeColor tints the canvas renderer on top of the Graphic colour, so setting
            // white first makes the tint show exactly as primary. Cell03Text is not recoloured
            // here.
            if (!IsColorSetted)
            {
                Cell01Text.color = Color.white;
                Cell02Text.color = Color.white;
                Cell04Text.color = Color.white;
            }

            // The arguments are a zero duration on the first call and fadeDuration afterwards,
            // with time scale ignored and alpha included in the fade.
            Cell01Text.CrossFadeColor(primary, IsColorSetted ? fadeDuration : 0, true, true);
            Cell02Text.CrossFadeColor(primary, IsColorSetted ? fadeDuration : 0, true, true);
            Cell04Text.CrossFadeColor(primary, IsColorSetted ? fadeDuration : 0, true, true);
            IsColorSetted = true;
        }
    }
}
