namespace Phantom
{
    /// <summary>
    /// Chat channel ids (ChatMessageValue.channelId): 0 world, 2 guild, 3 private.
    /// </summary>
    public enum ChatMsgType
    {
        FamilyChannel = 2,
        PrivateMsg = 3,
    }
}
