using UnityEngine;

/// <summary>
/// Sub-tab of a handbook list. Data is an ASObject {majorType, minor, is_on}: the tab shows the
/// icon of its major type and minor ("chart_minor_&lt;major&gt;_&lt;minor&gt;") and is lit when is_on equals
/// its minor. A tap raises "clickMinor" with the data.
/// </summary>
public class ChartMinorItemRendererController : UIItemRenderer
{
    private UISprite mIcon;
    private GameObject mSelect;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mSelect = UnityHelper.GetObject(transform, "Select");
        UIEventListener.Get(gameObject).onClick = OnClick;
        base.Start();
    }

    protected override void CommitData()
    {
        ASObject data = mData as ASObject;
        if (data != null)
        {
            mIcon.spriteName = "chart_minor_" + data["majorType"] + "_" + data["minor"];
            mSelect.SetActive((int)data["is_on"] == (int)data["minor"]);
        }
    }

    private void OnClick(GameObject go)
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler("clickMinor", mData);
        }
    }
}
