/// <summary>
/// A sprite handle whose size is set in whole units. UnityHelper.GetSprite's sprite converts to
/// it; the size goes to that sprite.
/// </summary>
public class UIUnitSprite
{
    private UISprite mSprite;

    public int height
    {
        get { return mSprite.height; }
        set { mSprite.height = value; }
    }

    public static implicit operator UIUnitSprite(UISprite sprite)
    {
        return sprite == null ? null : new UIUnitSprite { mSprite = sprite };
    }
}
