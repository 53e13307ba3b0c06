using UnityEngine;

namespace WPFramework
{
    /// <summary>
    /// One association a hero can join ("Hero" type 1, "Wack" type 2; type is set in the view). Data
    /// is the HeroValue; the frame is lit when the hero belongs to this association, with its rank
    /// level. A tap raises "OnClickChoose" with this renderer.
    /// </summary>
    public class UIHeroAssociationItemRenderer : UIItemRenderer
    {
        public int type;

        private UILabel mLevel;
        private GameObject mSelect;

        protected override void Start()
        {
            mLevel = UnityHelper.GetLabel(transform, "Level");
            mSelect = UnityHelper.GetObject(transform, "Select");
            UIEventListener.Get(gameObject).onClick = OnClickItem;
            base.Start();
        }

        protected override void CommitData()
        {
            HeroValue hero = mData as HeroValue;
            if (hero == null)
            {
                return;
            }
            bool joined = hero.race_level > 0 && hero.race_type == type;
            mSelect.SetActive(joined);
            mLevel.text = joined ? "Lv." + hero.race_level : string.Empty;
        }

        private void OnClickItem(GameObject go)
        {
            if (eventHandler != null && mData != null)
            {
                eventHandler("OnClickChoose", this);
            }
        }
    }
}
