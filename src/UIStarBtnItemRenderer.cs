/*
 * Shows a toggleable star-level button: the label shows the quality number, and the Select sprite
 * mirrors the data's select flag.
 */
using UnityEngine;

/// <summary>
/// 星级渲染器
/// </summary>
public class UIStarBtnItemRenderer : UIItemRenderer 
{
    /// <summary>
    /// Assigned in the inspector; Start reads its child label.
    /// </summary>
    public UIButton blueBtn;
    public UISprite Select;
    protected UILabel mBlueBtnLabel;
    protected override void Start()
    {
        mBlueBtnLabel = blueBtn.GetComponentInChildren<UILabel>();
         EventDelegate.Add(blueBtn.onClick, () => OnBlueBtn());
        base.Start();
    }

    protected override void CommitData()
    {
        StarBtnValue value = mData as StarBtnValue;
        if (value != null)
        {
            mBlueBtnLabel.text = value.quality.ToString();

            if (value.select)
            {
                Select.gameObject.SetActive(true);
            } 
            else
            {
                Select.gameObject.SetActive(false);
            }
        }
    }

    private void OnBlueBtn()
    {
        AudioManager.PlayButtonSound();
        StarBtnValue value = mData as StarBtnValue;
        if (value.select)
        {
            value.select = false;
            Select.gameObject.SetActive(false);
        } 
        else
        {
            value.select = true;
            Select.gameObject.SetActive(true);
        }
        eventHandler(ClickEventString.Select_star,value);
    }
}
