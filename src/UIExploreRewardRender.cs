/*
 * Renders one section of an exploration summary: a text line above a grid of reward items, with
 * the section chosen by the type field. CommitData casts mData to the value class for that type,
 * writes the label, rebuilds the item grid through CreateRewardRender, then sizes the panel
 * through Layout. Start has to run first because it resolves the label, grid, background and item
 * prefab. The height property exposes the background height, which UIExploreTotal uses to stack
 * sections.
 */
using UnityEngine;

public class UIExploreRewardRender : UIScriptBehaviour
{
	public enum Type
	{
        Common = 0,
        Boss = 1,
        PvPWin = 2,
        PvpLost = 3,
	}

    public Type type;
	private UILabel mLabel;
	private UIGrid mReward;
	private UISprite mBackground;

	private GameObject mItemRender;
	
	protected override void Start()
	{
		mLabel = UnityHelper.GetLabel(transform, "Label");
        mReward = UnityHelper.Get<UIGrid>(transform, "Reward");
        mBackground = UnityHelper.GetSprite(transform, "Background");

        mItemRender = AssetManager.LoadAtControls("GoodsItemRenderer");

		base.Start();
	}
	
	protected override void CommitData()
	{
        if (type == Type.Common)
        {
            ExploreCommonValue data = this.mData as ExploreCommonValue;
            mLabel.text = "共進行了[ff7700]" + data.proc + "[-]次探索，其中擊殺怪物[ff7700]" + data.win + "[-]次，共獲得：";
            CreateRewardRender(data.reward);

            // Five items per row, rounded up: 7 rewards give (7-1)/5+1 = 2 rows and 5 give 1; an
            // empty array also gives 1 because (-1)/5 truncates to 0.
            int row = (data.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
        else if (type == Type.Boss)
        {
            ExploreBossValue data = mData as ExploreBossValue;
            mLabel.text = "共發現BOSS怪物[ff7700]" + data.proc + "[-]個，成功戰勝[ff7700]" + data.win +
                "[-]次，失敗[ff0000]" + data.lost + "[-]次，共獲得龍珠[ea00ff](龍珠在獲得後將會直接存入到幫派中,無幫派的玩家無法獲得龍珠)[-]：";
			CreateRewardRender(data.reward);

            int row = (data.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
        else if (type == Type.PvPWin)
        {
            ExplorePvPValue data = mData as ExplorePvPValue;
            mLabel.text = "共遭遇併成功搶奪了其他幫派玩家[ff7700]" + data.win.proc + "[-]次，獲得了：";
            CreateRewardRender(data.win.reward);

            int row = (data.win.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
        else if (type == Type.PvpLost)
        {
            ExplorePvPValue data = mData as ExplorePvPValue;
            mLabel.text = "共被其他幫派玩家搶奪了[ff7700]" + data.lost.proc + "[-]次，損失了：";
            CreateRewardRender(data.lost.reward);

            int row = (data.lost.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
	}

    /// <summary>
    /// Reuses the item renderers already in the grid: it instantiates extra ones from the prefab
    /// when there are fewer than rewards, destroys the surplus otherwise, then assigns reward data
    /// in child order.
    /// </summary>
    private void CreateRewardRender(ResourceValue[] list)
    {
        UIGoodsItemRenderer[] renders = mReward.GetComponentsInChildren<UIGoodsItemRenderer>();
        if (renders.Length < list.Length)
        {
            for (int i = renders.Length; i < list.Length; i++)
            {
                GameObject obj = Instantiate(mItemRender) as GameObject;
                obj.transform.parent = mReward.transform;
                obj.transform.localScale = Vector3.one;

                UIGoodsItemRenderer render = obj.GetComponent<UIGoodsItemRenderer>();
                render.eventHandler = OnClickRender;
            }
        }
        else
        {
            for (int i = list.Length; i < renders.Length; i++)
            {
                // Unity defers Destroy to the end of the frame, so the re-query below can still
                // return these objects; the fill loop only assigns the first list.Length of them.
                Destroy(renders[i].gameObject);
            }
        }

        // Queried again so that the new instances are included; the i < renders.Length check skips
        // any index without a renderer.
        renders = mReward.GetComponentsInChildren<UIGoodsItemRenderer>();
        for (int i = 0; i < list.Length; i++)
        {
            if (i < renders.Length)
            {
                renders[i].Data = list[i].ToValue();
            }
        }

        // Asks the grid to lay out its children on its next update instead of right away.
        mReward.repositionNow = true;
    }

    private void Layout(int row)
    {
        Vector3 pos = mReward.transform.localPosition;
        // Puts the grid 48 units below the label's bottom edge.
        pos.y = mLabel.transform.localPosition.y - mLabel.height - 48;
        mReward.transform.localPosition = pos;

        // Background covers the label plus 120 per row plus 10; e.g. a label at y -20 with height
        // 40 and 2 rows gives 20+40+240+10 = 310.
        float h = -mLabel.transform.localPosition.y + mLabel.height + row * 120 + 10;
        mBackground.height = (int)h;
    }

    void OnClickRender(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }

    public int height
    {
        get
        {
            // Returns 0 until Start has found the background; UIExploreTotal treats 0 as not yet
            // laid out.
            return mBackground != null ? mBackground.height : 0;
        }
    }
}
