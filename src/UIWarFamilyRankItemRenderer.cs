/*
 * Renders one dojo block of the family ranking. CommitData numbers the dojo's families from 1 and
 * looks up each family's server name in the login channel list. It then hands the families to an
 * inner list of cell renderers and sets the dojo icon and name from the dojo's XmlAllTeamFight
 * row.
 */
using UnityEngine;
public class UIWarFamilyRankItemRenderer : UIItemRenderer {
    UIListContent mListContent;
    UISprite mSprIcon;
    UILabel mLblName;
    UISprite mSprLine;
    protected override void Start() {
        mSprIcon = UnityHelper.GetSprite(transform, "Icon");
        mLblName = UnityHelper.GetLabel(mSprIcon, "Label");
        mListContent = UnityHelper.Get<UIListContent>(gameObject, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilyRankCellItemRender", "WarFamily");
        mSprLine = UnityHelper.GetSprite(transform, "Line");
        base.Start();
    }
    ListCollection mListCollection;
    protected override void CommitData() {
        RankFamilyAllValue data = mData as RankFamilyAllValue;
        if (data == null) {
            return;
        }
        // The collection is created once and cleared on every commit, so rows from an earlier
        // RankFamilyAllValue do not pile up when the renderer is reused.
        if (mListCollection == null) {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();
        if (data.info != null && data.info.Count > 0) {
            LoginModel loginModel = ModelManager.GetModel<LoginModel>();
            for (int i = 0; i < data.info.Count; i++) {
                // Ranks come from list order and are 1-based: the third family gets index 3.
                data.info[i].index = i + 1;
                // Every channel is checked and the last one with a matching serverid wins; a
                // family with no match keeps whatever serverName it already had.
                for (int j = 0; j < loginModel.ChannelCollection.Count; j++) {
                    ChannelValue channelValue = loginModel.ChannelCollection[j] as ChannelValue;
                    if (channelValue.serverid == data.info[i].serverid) {
                        data.info[i].serverName = channelValue.name;
                    }
                }
                mListCollection.Add(data.info[i] as object);
            }
        }
        mListContent.DataProvider = mListCollection;
        XmlAllTeamFight xml = XmlModel.Get<XmlAllTeamFight>(data.dojo);
        // The icon sprite name is built from the row's quality, so quality 3 gives
        // "battle_icon_3". Without a row for the dojo, the icon and name keep their previous
        // values.
        if (xml != null) {
            mSprIcon.spriteName = "battle_icon_" + xml.quality;
            mLblName.text = xml.name;
        }
        base.CommitData();
    }
}
