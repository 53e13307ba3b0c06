/*
 * Prefixes city chat messages with a coloured channel tag and refreshes the sprite-capable label
 * after setting its text.
 */
using UnityEngine;
using AssemblyCSharp;

public class UICityMessageRender : UIChatMessageRender
{
    private string GetChannelTxt(ChatMessageValue value)
    {
        // Fetched lazily here; CommitData calls this method before Refresh, so the field is set by
        // then.
        if (mSpriteLabel == null)
        {
            mSpriteLabel = label.GetComponent<UIChatAddSpriteAtLabel>();
        }

        mSpriteLabel.SetDepth(13);

        // Notices get no tag, and channel ids not listed below also fall through to an empty tag.
        if (value.isNotice)
        {
            return string.Empty;
        }
        switch (value.channelId)
        {
            case 0:     //世界	    
                return  "[世界]";
            case 3:     //私聊	    
                return  "[ff00ff][私聊][-]";
            case 2:     //帮派		    
                return  "[00ff00][幫派][-]";
        }
        return string.Empty;
    }

    protected override void CommitData()
    {
        ChatMessageValue data = mData as ChatMessageValue;

        if (data != null)
        {
            label.text = GetChannelTxt(data) + BuildMessage(data);
            mSpriteLabel.Refresh();
        }
    }
}
