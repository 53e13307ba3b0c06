/*
 * Shows one adventure entry in the meeting list, named from its XmlExploreAdv record or blank when
 * the record is missing. When its button is clicked, it sends "OpenMeeting" with its data to the
 * list's event handler.
 */
using UnityEngine;

public class UIExploreMeetRender : UIItemRenderer
{
    private UILabel mLabel;

    protected override void Start()
    {
        mLabel = UnityHelper.GetLabel(transform, "Label");

        UIButton button = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(button.onClick, OnClickButton);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreAdvValue item = mData as ExploreAdvValue;
        if (item != null)
        {
            XmlExploreAdv xml = XmlModel.Get<XmlExploreAdv>(item.advid);
            if (xml != null)
            {
                mLabel.text = xml.name;
            }
            else
            {
                mLabel.text = string.Empty;
            }
        }
    }

    private void OnClickButton()
    {
        if (eventHandler != null)
        {
            eventHandler("OpenMeeting", mData);
        }

    }
}
