/*
 * Renders one hero entry of the tournament. Start builds a scaled goods-card child under this
 * item, hides that card's own name label and collider, and reports clicks on the item to the owner
 * as "checkHero". CommitData reads an ASObject with id, win, by and name, then shows the card for
 * that hero id, the win or lose badge and the dark overlay, which depend on win and by.
 */
using UnityEngine;

public class MatchMagicalHeadRenderController : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;//卡牌元件
    private UILabel mLblName;//勇者名稱
    private UISprite mBlack;//被打敗勇者黑圖 
    private UISprite mWin;//被打敗勇者標示 
    protected override void Start()
    {
        mBlack = UnityHelper.GetSprite(transform, "ImgBlack");
        mBlack.gameObject.SetActive(false);
        mWin = UnityHelper.GetSprite(transform, "Win");
        // The card prefab is parented to this item at 0.8 scale and moved up 10, so it sits above
        // this item's own Name label.
        GameObject target = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = Object.Instantiate(target) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = new Vector3(0, 10);
        go.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
        mItemRender = go.GetComponent<UIGoodsItemRenderer>();  
        mLblName = UnityHelper.GetLabel(transform, "Name");

        UILabel label = UnityHelper.GetLabel(mItemRender, "Name");
        label.gameObject.SetActive(false); 
        // Removing the card's BoxCollider stops the card from taking clicks, so taps go to the
        // listener set on this item's gameObject below.
        Object.Destroy (go.GetComponent<BoxCollider> ());
        UIEventListener.Get(gameObject).onClick=OnShowHero;

        base.Start ();
    }

    private void OnShowHero(GameObject go)
    {
        // eventHandler is assigned by the owner of this item; if none is set, the click is
        // ignored.
        if (eventHandler != null)
            eventHandler("checkHero", mData);
    }

    protected override void CommitData()
    {
        base.CommitData();
    
        if (mData != null)
        {
            ASObject obj = (ASObject)mData;
            int id = (int)obj["id"];
            ResourceValue rv = new ResourceValue();
            rv.id = id;
            rv.num = 1;
            rv.ctype = "hero";
            mItemRender.Data = rv.ToValue();
            bool win = (bool)obj["win"];
            string by = (string)obj["by"];   
            // A loss always switches to the loseTab sprite, but the badge and dark overlay appear
            // only when "by" is non-empty; an empty "by" hides both. A win switches to winTab and
            // hides the overlay, but leaves the badge's active state as it was.
            if (!win)
            {
                mWin.gameObject.SetActive (false);
                mWin.spriteName = "loseTab";

                if(by != string.Empty)
                {
                    mWin.gameObject.SetActive (true);
                    mBlack.gameObject.SetActive (true);
                }
                else
                {
                    mBlack.gameObject.SetActive (false);
                }
            }
            else
            {
                mWin.spriteName = "winTab";
                mBlack.gameObject.SetActive (false);
            }
            string name = (string)obj["name"];
            mLblName.text = name;
            mLblName.MakePixelPerfect();
        }
    }  
} 
