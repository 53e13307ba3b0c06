using UnityEngine;

/// <summary>
/// Places a partner-name label and its connector line around a centre point. The config's
/// comma-separated part_sat field picks the side and direction and sets the widget's own position.
/// </summary>
public class UILinkageParter : UIScriptBehaviour
{
    private UILabel mName;

    private GameObject mLine;

    protected override void Start()
    {
        this.mName = UnityHelper.GetLabel(this.transform, "Name");
        this.mLine = UnityHelper.GetObject(this.transform, "Line");

        base.Start();
    }

    protected override void CommitData()
    {
        XmlLinkage xml = this.mData as XmlLinkage;
        // Fields: [0] selects the side, where "2" means the right side (positive x) and anything
        // else the left. [1] set to "1" means upward, anything else downward. [2] and [3] give the
        // widget's x and y.
        string[] values = xml.part_sat.Split(',');
        if (values[0] == "2")
        {
            if (values[1] == "1")
            {
                this.mLine.transform.localScale = Vector3.one;
                this.mLine.transform.localPosition = new Vector3(80, 80, 0);
                this.mName.pivot = UIWidget.Pivot.Left;
                this.mName.transform.localPosition = new Vector3(145, 121, 0);
            }
            else
            {
                // A negative y scale mirrors the line vertically, so one line sprite serves all
                // four corners.
                this.mLine.transform.localScale = new Vector3(1, -1, 1);
                this.mLine.transform.localPosition = new Vector3(80, -80, 0);
                this.mName.pivot = UIWidget.Pivot.Left;
                this.mName.transform.localPosition = new Vector3(145, -121, 0);
            }
        }
        else if (values[1] == "1")
        {
            this.mLine.transform.localScale = new Vector3(-1, 1, 1);
            this.mLine.transform.localPosition = new Vector3(-80, 80, 0);
            // On the left the label is right-pivoted, so its text grows away from the line.
            this.mName.pivot = UIWidget.Pivot.Right;
            this.mName.transform.localPosition = new Vector3(-145, 121, 0);
        }
        else
        {
            this.mLine.transform.localScale = new Vector3(-1, -1, 1);
            this.mLine.transform.localPosition = new Vector3(-80, -80, 0);
            this.mName.pivot = UIWidget.Pivot.Right;
            this.mName.transform.localPosition = new Vector3(-145, -121, 0);
        }

        this.mName.text = xml.part_name;
        // Example: "2,1,100,-40" puts an unmirrored line at (80,80) and the label left-pivoted at
        // (145,121), with the widget at (100,-40).
        this.transform.localPosition = new Vector3(float.Parse(values[2]), float.Parse(values[3]), 0);
    }
}
