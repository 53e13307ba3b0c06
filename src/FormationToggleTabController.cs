using UnityEngine;

namespace Torbedex.Util
{
    /// <summary>
    /// A tab of the hero lineup screen. Active shows or hides the tab (a tab not open for the chosen
    /// hero); RedDot shows its "RedDot" child.
    /// </summary>
    public class FormationToggleTabController : MonoBehaviour
    {
        private GameObject mRedDot;

        public bool Active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public bool RedDot
        {
            get { return FindRedDot().activeSelf; }
            set { FindRedDot().SetActive(value); }
        }

        private GameObject FindRedDot()
        {
            if (mRedDot == null)
            {
                mRedDot = UnityHelper.GetObject(transform, "RedDot");
            }
            return mRedDot;
        }
    }
}
