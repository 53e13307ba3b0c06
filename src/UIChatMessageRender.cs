using AssemblyCSharp;

/// <summary>
/// One chat line. Data is a ChatMessageValue; the text is "name: message" (a notice shows only its
/// message) in the "Label" child, whose sprite helper turns emote codes into sprites.
/// </summary>
public class UIChatMessageRender : UIItemRenderer
{
    protected UILabel label;
    protected UIChatAddSpriteAtLabel mSpriteLabel;

    protected override void Start()
    {
        label = UnityHelper.GetLabel(transform, "Label");
        mSpriteLabel = label.GetComponent<UIChatAddSpriteAtLabel>();
        base.Start();
    }

    protected string BuildMessage(ChatMessageValue value)
    {
        if (value.isNotice)
        {
            return value.msg;
        }
        return "[ffd800]" + value.playerName + "[-]: " + value.msg;
    }

    protected override void CommitData()
    {
        ChatMessageValue data = mData as ChatMessageValue;
        if (data != null)
        {
            label.text = BuildMessage(data);
            if (mSpriteLabel != null)
            {
                mSpriteLabel.Refresh();
            }
        }
    }
}
