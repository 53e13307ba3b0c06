/*
 * Offers one star button per quality present among the given items and, on confirm, writes the
 * choice back into the items themselves. Show instantiates the popup and sets items, title and
 * handler; Unity runs Start later, so these fields are in place when Start builds the buttons.
 * Confirm sets each item's check from the StarBtnValue flags, closes the popup, then passes the
 * same collection to the handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Picks items by star (quality): one StarBtnItemRenderer per quality found among the items.
    /// Confirm sets check on every item whose quality is picked (and clears it on the others) and
    /// hands the list back to the handler.
    /// </summary>
    public class StarToSellWin : MonoBehaviour
    {
        private ListCollection mItems;
        private string mTitle;
        private EventHandler mHandler;
        /// <summary>
        /// The values handed to the buttons; Confirm reads their select flags and ignores the
        /// renderers' events.
        /// </summary>
        private List<StarBtnValue> mStars = new List<StarBtnValue>();

        void Start()
        {
            UnityHelper.GetLabel(transform, "Popup/Title").text = mTitle;
            UIGrid grid = UnityHelper.Get<UIGrid>(transform, "Popup/Grid");
            GameObject asset = AssetManager.LoadAtControls("StarBtnItemRenderer");
            // Qualities 1 to 6 are tried in order, so buttons appear in ascending order, and a
            // quality with no item gets no button.
            for (int quality = 1; quality <= 6; quality++)
            {
                if (!HasQuality(quality))
                {
                    continue;
                }
                StarBtnValue star = new StarBtnValue();
                star.quality = quality;
                mStars.Add(star);
                GameObject go = NGUITools.AddChild(grid.gameObject, asset);
                UIStarBtnItemRenderer renderer = go.GetComponent<UIStarBtnItemRenderer>();
                renderer.Data = star;
                renderer.eventHandler = delegate(string type, object data) { };
            }
            grid.repositionNow = true;
            EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Confirm").onClick, OnConfirm);
            EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Close").onClick, Close);
        }

        private static int QualityOf(object item)
        {
            GenuineValue genuine = item as GenuineValue;
            XmlZhenqi xml = genuine != null ? XmlModel.Get<XmlZhenqi>(genuine.item_id) : null;
            // Items that aren't GenuineValue, or whose item_id has no table row, count as quality
            // 0, which no button covers.
            return xml != null ? xml.quality : 0;
        }

        private bool HasQuality(int quality)
        {
            // Stops at the first item of that quality; when there is none, the whole list is
            // scanned.
            foreach (object item in mItems)
            {
                if (QualityOf(item) == quality)
                {
                    return true;
                }
            }
            return false;
        }

        private void OnConfirm()
        {
            AudioManager.PlayButtonSound();
            foreach (object item in mItems)
            {
                GenuineValue genuine = item as GenuineValue;
                int quality = QualityOf(item);
                // check is overwritten on every item and is true only when a selected star has
                // that item's quality, so earlier ticks on other qualities are cleared.
                genuine.check = mStars.Exists(delegate(StarBtnValue s) { return s.select && s.quality == quality; });
            }
            // The popup is removed before the handler runs, and the handler gets mItems with the
            // new check flags.
            Close();
            if (mHandler != null)
            {
                mHandler(mItems);
            }
        }

        private void Close()
        {
            PopupManager.RemovePopup(gameObject);
        }

        /// <summary>
        /// items are the candidates (GenuineValue), title heads the popup; data is not used.
        /// </summary>
        public static void Show(ListCollection items, string title, object data, EventHandler handler)
        {
            GameObject asset = AssetManager.LoadAtControls("StarToSellWin");
            GameObject go = Instantiate(asset) as GameObject;
            StarToSellWin win = go.GetComponent<StarToSellWin>();
            win.mItems = items;
            win.mTitle = title;
            win.mHandler = handler;
            PopupManager.AddPopup(go, true, true);
        }
    }
}
