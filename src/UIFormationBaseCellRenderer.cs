/// <summary>
/// Base for formation slot cells. It holds the icon, frame, level, refine and suit-effect widgets
/// that subclasses fill in, plus a helper that shows or hides them together.
/// </summary>
public class UIFormationBaseCellRenderer : UIItemRenderer
{
	public UISprite icon;
	public UISprite border;
	public UILabel label;
	public UISprite iconBg;
    
    public UISprite spriteLevel;
    public UILabel labelLevel;
    public UILabel refineLevel;

    public UISprite spriteSuitEffect;
    public UIAnimation suitEffect;



    /// <summary>
    /// Toggles the four main widgets unconditionally, so they must be assigned. The level pair
    /// changes only when both are set, and the refine label only when it is set. The suit-effect
    /// widgets are never touched here.
    /// </summary>
    protected void SetActive(bool value)
	{
		icon.gameObject.SetActive(value);
		border.gameObject.SetActive(value);
		label.gameObject.SetActive(value);
		iconBg.gameObject.SetActive(value);

        if (spriteLevel != null && labelLevel != null)
        {
            spriteLevel.gameObject.SetActive(value);
            labelLevel.gameObject.SetActive(value);
        }
        if (refineLevel != null)
        {
            refineLevel.gameObject.SetActive(value);
        }

        
	}
}
