namespace NotificationEx
{
    /// <summary>
    /// Resource kinds (ResourceValue.bid) shown by SubUserInfoController: 6 an item of XmlItemDirect, 9 a resource
    /// of XmlResourceBaseCell.
    /// </summary>
    public enum DirectType
    {
        RESOURCE_FRAGMENT = 6,
        RESOURCE = 9,
    }
}
