/*
 * Status panel for the current run. CommitData takes a HellBattleVO and fills a row of four
 * property labels, a list of buff offers, and the floor and two star-count labels. Both grids are
 * emptied and rebuilt on every commit. Clicking a buff row's button sends DoAddCurAttRequest with
 * that buff's star value through HellBattleModel. Start positions the background first because the
 * buff grid's position is computed from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellBattleWinBuffController : UIScriptBehaviour {

    private UILabel mLblCopy;
    private UILabel mLblSum;
    private UILabel mLblLeft;
    private UILabel mLblDesc;

    private UIGrid mGridLbl;
    private List<GameObject> mGameLbl;

    private UIGrid mGrid;
    private List<GameObject> mGameObj;

    protected override void Start() {
        var bg = UnityHelper.GetSprite(transform,"Canvas");
        bg.transform.localPosition = new Vector3(0,-140);

        var tittle = UnityHelper.GetLabel(transform,"Canvas/LabelTittle");
        tittle.text = "[f8e406]" + "闖關狀態";
        tittle.MakePixelPerfect();

        mLblCopy = UnityHelper.GetLabel(transform,"Canvas/LabelCopy");
        mLblCopy.text = string.Empty;

        var label = UnityHelper.GetLabel(transform,"Canvas/LabelSum");
        label.text = "[f8e406]" + "共得";
        label.MakePixelPerfect();
        mLblSum = UnityHelper.GetLabel(transform,"Canvas/LabelSum/Sprite/Label");
        mLblSum.text = string.Empty;

        var labelLeft = UnityHelper.GetLabel(transform,"Canvas/LabelLeft");
        labelLeft.text = "[f8e406]" + "剩餘";
        labelLeft.MakePixelPerfect();
        mLblLeft = UnityHelper.GetLabel(transform,"Canvas/LabelLeft/Sprite/Label");
        mLblLeft.text = string.Empty;

        mGridLbl = UnityHelper.Get<UIGrid>(transform,"Canvas/Grid");

        mGameLbl = new List<GameObject>();
        mGameObj = new List<GameObject>();

        mGrid = UnityHelper.Get<UIGrid>(transform,"Grid");
        // Places the buff grid below the background. With the background at y -140 and a height of
        // 300, the grid goes to -140 - 300 - 60 - 160 = -660.
        mGrid.transform.localPosition = new Vector3(0,bg.transform.localPosition.y -bg.height - 60 - 160);

        mLblDesc = UnityHelper.GetLabel(transform,"Canvas/LabelDesc");
        mLblDesc.text = "消耗星星，使上陣英雄獲得臨時屬性加成";
        mLblDesc.MakePixelPerfect();

        base.Start();
    }
    protected override void CommitData() {

        // CommitData requires mData to be a non-null HellBattleVO, since its fields are read
        // without a guard.
        var info = (HellBattleVO)mData;

        //标签
        {
            for(int i=0;i<mGameLbl.Count;++i) {
                GameObject.Destroy(mGameLbl[i].gameObject);
            }
            mGameLbl.Clear();

            // Always builds exactly four labels, bound in order to the fixed type codes 11, 12, 16
            // and 17, whatever the VO contains.
            for(int i=0;i<4;i++) {
                var box = AssetManager.LoadAtModule("HellBattleLabel","HellBattle");
                var boxItem = GameObject.Instantiate(box) as GameObject;
                boxItem.transform.parent = mGridLbl.transform;
                boxItem.transform.localScale = Vector3.one;
                boxItem.transform.localPosition = Vector3.zero;

                var lbl = boxItem.GetComponent<HellBattleLabel>();

                var prop = new HellBattleProperty();
                if(i == 0) {
                    prop.type = 11;
                }
                if(i == 1) {
                    prop.type = 12;
                }
                if(i == 2) {
                    prop.type = 16;
                }
                if(i == 3) {
                    prop.type = 17;
                }
                // Copies the value of the matching entry. If several entries match, the last one
                // wins. If none match or the list is null, prop.value keeps its default.
                for(int j=0;info.property != null && j<info.property.Count;++j) {
                    if(info.property[j].type == prop.type) {
                        prop.value = info.property[j].value;
                    }
                }
                lbl.Data = prop;

                mGameLbl.Add(boxItem);
            }
            mGridLbl.repositionNow = true;
        }

        //列表
        {
            for(int i=0;i<mGameObj.Count;++i) {
                GameObject.Destroy(mGameObj[i].gameObject);
            }
            mGameObj.Clear();


            // A null tmp_property list is treated as empty, giving no buff rows.
            for(int i=0;info.tmp_property != null && i<info.tmp_property.Count;++i) {
                var box = AssetManager.LoadAtModule("HellBattleWinBuffItemRenderer","HellBattle");
                var boxItem = GameObject.Instantiate(box) as GameObject;
                boxItem.transform.parent = mGrid.transform;
                boxItem.transform.localScale = Vector3.one;
                boxItem.transform.localPosition = Vector3.zero;

    

                var renderer = boxItem.GetComponent<HellBattleWinBuffItemRenderer>();
                renderer.Data = info.tmp_property[i];

                // Routes each row's clicks back to this panel, which sends the request.
                renderer.eventHandler = OnClickBuff;

                mGameObj.Add(boxItem);
            }
            mGrid.repositionNow = true;
        }

        // The floor is shown one-based: floor 0 gives "第1關".
        mLblCopy.text = "[0cedde]" + "第" + (info.floor+1).ToString() + "關";
        mLblCopy.MakePixelPerfect();
        mLblSum.text = "[f8e406]" + info.total_star.ToString();
        mLblSum.MakePixelPerfect();
        mLblLeft.text = "[f8e406]" + info.consume_star.ToString();
        mLblLeft.MakePixelPerfect();
         
    }
    private void OnClickBuff(string type,object data) {

        // Handles only the row's ClickBuff event. Its data is the row's HellBattleWinBuffVO.
        if(type == HellBattleWinBuffItemRenderer.ClickBuff) {
            var value = (HellBattleWinBuffVO)data;

            var args = new ASObject();
            args["cstar"] = value.star;
            var model = ModelManager.GetModel<HellBattleModel>();
            model.DoAddCurAttRequest(args);
        }
    }
    }
