namespace WPFramework
{
    /// <summary>
    /// Lists the pieces of a genuine suit. Data is a ListCollection of GenuineValue; each piece's
    /// name goes on one line, coloured by quality, with its level ("未擁有" for a piece not owned,
    /// level 0).
    /// </summary>
    public class UIHeroGenuineSuitAttributeItemRenderer : UIItemRenderer
    {
        private UILabel mLabel;

        protected override void Start()
        {
            mLabel = UnityHelper.GetLabel(transform, "Label");
            base.Start();
        }

        protected override void CommitData()
        {
            ListCollection list = mData as ListCollection;
            if (list == null)
            {
                return;
            }
            string text = string.Empty;
            foreach (GenuineValue genuine in list)
            {
                XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(genuine.item_id);
                if (xml == null)
                {
                    continue;
                }
                text += ColorConfig.GetColorStr(xml.quality) + xml.name + "[-] "
                    + (genuine.level > 0 ? "Lv." + genuine.level : "未擁有") + "\n";
            }
            mLabel.text = text;
        }
    }
}
