/*
 * A draggable hero card on the formation layout. Dropping it on a UIFormationDragDropSurface moves
 * it there. If the surface is occupied, the two cards swap surfaces. Either way the cards tween to
 * their slot offset, and eventHandler receives both positions and both htid values. Dropping
 * anywhere else tweens the card back. CommitData fills the card's texture, frame, name, race,
 * relive, stars and level from data.
 */
using UnityEngine;

public class UIFormationDesignCardRenderer : UIDragDropItem
{
    /// <summary>
    /// Shared by all cards. It remembers the last dragged card so its panel depth can be lowered
    /// when another drag starts.
    /// </summary>
    static public UIFormationDesignCardRenderer LastDragItem;

    public UITexture body;
    public UITexture border;
    public UILabel level;
    public UIPanel panel;
    public UILabel name;
    public EventHandler eventHandler;
    public HeroValue data;
    public UISprite race;
    public UISprite relive;
    public UISprite[] stars;

    protected override void OnDragDropStart()
    {
        // The previous card drops to depth 78 and this one rises to 79, so the dragged card draws
        // above the rest.
        if (LastDragItem != null)
            LastDragItem.panel.depth = 78;

        panel.depth = 79;

        LastDragItem = this;

        base.OnDragDropStart();
	}

    protected override void OnDragDropRelease(GameObject surface)
	{
        // The surface the card started on, read from the parent stored by the drag base class.
        UIFormationDragDropSurface source = mParent.GetComponent<UIFormationDragDropSurface>();

        UIFormationDragDropSurface target = null;

        // Stays a blank HeroValue when the target is empty, so tid2 then carries its default htid.
        HeroValue targetHero = new HeroValue();

		if (surface != null)
        {
            target = surface.GetComponent<UIFormationDragDropSurface>();

            // A drop that hits a child of a surface is resolved through that child's parent.
            if (target == null)
                target = surface.transform.parent.GetComponent<UIFormationDragDropSurface>();
		}

        if (target != null)
        {
            // Occupied target: the two cards swap parents and itemRenderer references, and both
            // tween into place.
            if (target.itemRenderer != null)
            {
                transform.parent = target.transform;
                target.itemRenderer.transform.parent = source.transform;

                AdjustPosition(source.itemRenderer);
                AdjustPosition(target.itemRenderer);

                GameObject temp = source.itemRenderer;

                source.itemRenderer = target.itemRenderer;

                target.itemRenderer = temp;

                // After the swap, source.itemRenderer holds the other card, so this reads that
                // card's hero.
                targetHero = source.itemRenderer.GetComponent<UIFormationDesignCardRenderer>().data;
			}
			else
			{
                transform.parent = target.transform;
                AdjustPosition(source.itemRenderer);
                // Empty target: this card moves over and the source slot becomes empty.
                target.itemRenderer = source.itemRenderer;
                source.itemRenderer = null;
			}

            if (eventHandler != null)
            {
                // No event when the card lands back on its own position.
                if (source.position != target.position)
                {
                    ASObject obj = new ASObject();
                    obj["pos1"] = source.position;
                    obj["pos2"] = target.position;
                    obj["tid1"] = data.htid;
                    obj["tid2"] = targetHero.htid;
                    eventHandler(obj);
                }
            }
		}
		else
        {
            AdjustPosition(source.itemRenderer);
		}

		// The collider is turned back on once the drop has been handled.
		if( mCollider != null )	
            mCollider.enabled = true;
	}

    private void AdjustPosition(GameObject go)
    {
        TweenPosition position = go.GetComponent<TweenPosition>();

        if (position == null)
            position = go.AddComponent<TweenPosition>();

        position.from = go.transform.localPosition;
        // Every card tweens to local (0, 35, 0) over 0.2 s. ResetToBeginning followed by enabling
        // restarts the tween from the current position.
        position.to = new Vector3(Vector3.zero.x, Vector3.zero.y + 35, Vector3.zero.z);

        position.duration = 0.2f;
        position.ResetToBeginning();
        position.enabled = true;

    }

    public void CommitData()
    {
        if (this.data != null)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(data.hero_id);

            body.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            body.height = 238;
            body.width = 238;
            name.text = data.hero_name;
            border.mainTexture = AssetManager.Load<Texture>(AssetURI.GetCardFramePath("hero_half_" + hero.quality));
            border.width = 128;
            border.height = 152;

            race.spriteName = "body_race_" + hero.race;
            relive.spriteName = "relive_" + data.relive_level;

            for (int i = 0; i < this.stars.Length; i++)
            {
                // Stars below the quality value are shown. For example, quality 3 shows stars 0–2.
                this.stars[i].gameObject.SetActive(i < hero.quality);
            }

            this.level.text = this.data.hero_level.ToString();
        }
    }
}
