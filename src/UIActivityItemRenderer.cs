using UnityEngine;

/// <summary>
/// Draws one activity entry from an ActivityValue and handles clicks on its image. CommitData
/// places the image and connecting line by dir, then picks an open, level-locked or day-countdown
/// look from the module's XmlOpenConditions row. OnClickImage repeats the same checks to show a
/// notice, or reports Click through eventHandler.
/// </summary>
public class UIActivityItemRenderer : UIItemRenderer
{

    UISprite mImage;
    NumberSprite mNumber;
    GameObject mFlag;
    GameObject mLine;
    GameObject mLocker;
    UILabel mLblDesc;

    Transform mTime;
    NumberSprite mTimeNum;

    protected override void Start()
    {
        mImage = UnityHelper.GetSprite(transform, "Image");
        mFlag = UnityHelper.GetObject(mImage, "Flag");
        mLine = UnityHelper.GetObject(transform, "Line");
        mLocker = UnityHelper.GetObject(mImage, "Locker");
        mNumber = UnityHelper.Get<NumberSprite>(mLocker, "Number");
        mTime = UnityHelper.Get<Transform>(mImage, "Time");
        mTimeNum = UnityHelper.Get<NumberSprite>(mTime, "Number");

        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        UIEventListener.Get(mImage.gameObject).onClick = OnClickImage;

        base.Start();
    }

    protected override void CommitData()
    {
        ActivityValue value = mData as ActivityValue;

        if (value != null)
        {
            Vector3 position = mImage.transform.localPosition;
            position.x = 160 * value.dir;
            mImage.transform.localPosition = position;
            mImage.spriteName = value.module;

            Vector3 rotate = mLine.transform.localEulerAngles;
            rotate.z = 20 * value.dir;
            mLine.transform.localEulerAngles = rotate;
            // The last entry hides its connecting line.
            mLine.SetActive(!value.isLast);

            mFlag.SetActive(value.flag);

            mFlag.SetActive(value.flag);
            mLocker.SetActive(false);
            mTime.gameObject.SetActive(false);

            XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>(value.module);

            // The entry is locked when the required level exceeds the user's, and then shows the
            // _D sprite and the required level.
            if (xml != null &&
                xml.open_point > GlobalModel.GetUser().level)
            {
                mFlag.SetActive(false);
                mLocker.SetActive(true);
                mImage.spriteName = value.module + "_D";
                mNumber.Number = xml.open_point.ToString();
            }
            if (xml != null)
            {
                // Literal \n sequences in the config text become real line breaks.
                mLblDesc.text = xml.output.Replace("\\n", "\n");
                mLblDesc.transform.localPosition = new Vector3(0, -185);
            }
            // A positive time hides the flag and shows the days left. It is checked after the
            // lock, so the locker and the timer can both be visible.
            if (value.time > 0)
            {
                mFlag.SetActive(false);
                mTime.gameObject.SetActive(true);
                mImage.spriteName = value.module + "_D";
                mTimeNum.Number = value.time.ToString();
            }
            mImage.MakePixelPerfect();
        }
    }

    void OnClickImage(GameObject go)
    {
        ActivityValue value = mData as ActivityValue;
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>(value.module);

        // The level lock is checked before the day countdown, and only an open entry reaches
        // eventHandler.
        if (xml != null &&
           xml.open_point > GlobalModel.GetUser().level)
        {
            LabelAlert.Show(xml.point_out, null);
            return;
        }
        if (value.time > 0)
        {
            LabelAlert.Show(value.time + "天后開放", null);
            return;
        }

        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }
}
