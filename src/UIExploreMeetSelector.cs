/*
 * Presents one adventure with two choices. CommitData fills in the title, the description and the
 * two option labels from the record. Switching either toggle on reports "DoMeeting" with choice 1
 * or 2 through onTrigger and then destroys the panel.
 */
using UnityEngine;

public class UIExploreMeetSelector : UIScriptBehaviour
{
    private UILabel mName;
    private UILabel mDescription;
    private UILabel mSelect1;
    private UILabel mSelect2;

    private UIToggle mToggle1;
    private UIToggle mToggle2;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Title/Label");
        mDescription = UnityHelper.GetLabel(transform, "Description");

        mToggle1 = UnityHelper.Get<UIToggle>(transform, "Select1");
        mSelect1 = UnityHelper.GetLabel(mToggle1, "Label");

        mToggle2 = UnityHelper.Get<UIToggle>(transform, "Select2");
        mSelect2 = UnityHelper.GetLabel(mToggle2, "Label");

        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        EventDelegate.Add(mToggle1.onChange, OnClickToggle1);
        EventDelegate.Add(mToggle2.onChange, OnClickToggle2);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreAdvValue item = mData as ExploreAdvValue;
        if (item != null)
        {
            XmlExploreAdv xml = XmlModel.Get<XmlExploreAdv>(item.advid);
            if (xml == null)
            {
                return;
            }

            mName.text = xml.name;
            mDescription.text = xml.dec;

            // select_dec is comma-separated, and its first two parts label the options. With fewer
            // than two parts, the labels keep their previous text.
            string[] array = xml.select_dec.Split(',');

            if (array.Length >= 2)
            {
                mSelect1.text = array[0];
                mSelect2.text = array[1];
            }
        }
    }

    private void OnClickToggle1()
    {
        // onChange also fires when a toggle turns off, so only switching one on sends a choice.
        if (mToggle1.value && onTrigger != null)
        {
            onTrigger("DoMeeting", 1);
            OnClickClose();
        }
    }

    private void OnClickToggle2()
    {
        if (mToggle2.value && onTrigger != null)
        {
            onTrigger("DoMeeting", 2);
            OnClickClose();
        }
    }

    private void OnClickClose()
    {
        // The panel is destroyed rather than hidden, so each use needs a new instance.
        Destroy(gameObject);
    }
}
