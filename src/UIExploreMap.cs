/*
 * Runs the explore scene: two background sprites scroll in a loop while the player hero walks,
 * Story schedules a chest reveal, and Battle plays a fight against an enemy hero. A battle is a
 * chain of tween callbacks. Battle moves the player out to -150, and then DoBattle either waits a
 * second and calls MoveCenter or, once nexttime is below 5, ends the fight with HeroDead.
 * MoveCenter's enemy tween ends in Animate, the slash animation ends in MoveBack, and the player's
 * return tween ends in DoBattle again. mIsPause gates the scrolling and is set by Walk, Stand,
 * Story and Battle.
 */
using UnityEngine;

public class UIExploreMap : UIScriptBehaviour
{
    /// <summary>
    /// Background scroll speed in local units per second.
    /// </summary>
    private const float SPEED = 50;

    private UISprite mPart1;
    private UISprite mPart2;
    private UISprite mChest;

    private UIExploreHeroRender mOwner;
    private UIExploreHeroRender mEnemy;
    private UIAnimation mAnimation;

    private ExploreAreaValue mArea;
    private ExploreEventValue mEvent;

    /// <summary>
    /// Starts paused; Walk clears it, and Stand, Story and Battle set it.
    /// </summary>
    private bool mIsPause = true;

    protected override void Start()
    {
        mPart1 = UnityHelper.GetSprite(transform, "Part1");
        mPart2 = UnityHelper.GetSprite(transform, "Part2");
        mChest = UnityHelper.GetSprite(transform, "Chest");

        // The enemy body is created once and reused for every battle, with its data swapped in
        // Battle.
        mEnemy = CreateBody(null, new Vector3(150, 0, 0), 0);
        mEnemy.gameObject.SetActive(false);

        XmlHero hero = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
        // Type 1 makes the player's render mirror heroes of gender 1, as checked in
        // UIExploreHeroRender.CommitData.
        mOwner = CreateBody(hero, Vector3.zero, 1);

        // 没有暂停的话就行走
        if (!mIsPause)
        {
            mOwner.Walk(5, 0.4f);
        }

        base.Start();
        enabled = true;
    }

    private void Update()
    {
        // 如果未初始化，或者暂停，则不进行更新
        if (mIsStart && !mIsPause)
        {
            float offset = SPEED * Time.deltaTime;

            Vector3 position = mPart1.transform.localPosition;
            position.x -= offset;

            // Part2 always sits one width to the right of Part1. When Part1 has moved a full width
            // left (for example -1000 for a width of 1000), both jump back together so the loop
            // shows no seam.
            if (position.x <= -mPart1.width)
            {
                position.x = 0;
            }

            mPart1.transform.localPosition = position;

            position.x += mPart1.width;
            mPart2.transform.localPosition = position;
        }
    }

    private UIExploreHeroRender CreateBody(XmlHero data, Vector3 position, int type)
    {
        // ExploreHeroRender
        GameObject prefab = AssetManager.LoadAtModule("ExploreHeroRender", "Explore");
        GameObject obj = Instantiate(prefab) as GameObject;

        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = position;

        UIExploreHeroRender render = obj.GetComponent<UIExploreHeroRender>();
        // Type is assigned before Data so that the flip check in the render's CommitData can see
        // it.
        render.Type = type;
        render.Data = data;

        return render;
    }

    private UIAnimation CreateAnimation()
    {
        // 加载刀光动画
        string path = AssetURI.GetEffectPath("130112");
        GameObject bgInput = AssetManager.Load(path);

        GameObject prefab = Instantiate(bgInput) as GameObject;
        prefab.transform.parent = transform;
        prefab.transform.localScale = Vector3.one;
        prefab.transform.localPosition = Vector3.zero;

        UIAnimation animation = prefab.GetComponent<UIAnimation>();
        animation.depth = 20;
        // The slash effect is kept after it finishes so Animate can reuse it every round.
        animation.destroyOnFinish = false;

        return animation;
    }

    private void HeroDead(UIExploreHeroRender hero, EventDelegate.Callback onFinish = null)
    {
        Vector3 position = hero.transform.localPosition;
        // The effect is placed at the hero's x, slightly below the ground line.
        position.y = -20;

        string path = AssetURI.GetUIEffectsPath("TowerDead");
        UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

        GameObject obj = new GameObject();
        obj.layer = gameObject.layer;

        obj.transform.parent = transform;
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        obj.transform.localPosition = position;
        obj.name = "Animation";

        // 初始化该对象的Sprite组件
        UISprite sprite = obj.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.depth = 10;
        sprite.width = 382;
        sprite.height = 382;

        UIAnimation animation = obj.AddComponent<UIAnimation>();
        animation.loop = false;
        animation.framerate = 9;
        animation.destroyOnFinish = true;
        // onFinish runs once the non-looping death animation ends, and the effect object then
        // destroys itself.
        animation.onFinished = onFinish;
        animation.Play();

        hero.FadeOut(1.0f);
    }

    private void MoveCenter()
    {
        // The heroes meet near the centre at -50 and 50. Only the enemy's tween carries the
        // callback, so Animate runs once per round.
        Vector3 position = new Vector3(-50, 0, 0);
        mOwner.Move(position, 0.2f);

        position.x = -position.x;
        mEnemy.Move(position, 0.2f, Animate);
    }

    private void MoveBack()
    {
        Vector3 position = new Vector3(-150, 0, 0);
        // Hides the slash effect; the player's return tween then triggers the next DoBattle.
        mAnimation.gameObject.SetActive(false);

        mOwner.Move(position, 0.2f, DoBattle);

        position.x = -position.x;
        mEnemy.Move(position, 0.2f);
    }

    private void Animate()
    {
        // 首次播放则创建一个刀光动画
        if (mAnimation == null)
        {
            mAnimation = CreateAnimation();
        }

        mOwner.Shake(0.25f);
        mEnemy.Shake(0.25f);

        mAnimation.gameObject.SetActive(true);
        // Restarting from the first frame lets the same effect play again each round.
        mAnimation.ResetToBeginning();

        mAnimation.onFinished = MoveBack;
    }

    private void DoBattle()
    {
        // The stored area is read on every pass, so the rounds continue while nexttime stays at 5
        // or more.
        if (mArea.nexttime < 5)
        {
            if (mEvent.win == 1)
            {
                HeroDead(mEnemy, () =>
                {
                    // On a win, the chest appears where the enemy stood and fades in over one
                    // second.
                    mChest.transform.localPosition = new Vector3(150, -23, 0);
                    mChest.gameObject.SetActive(true);
                    mChest.alpha = 0;
                    TweenAlpha.Begin(mChest.gameObject, 1, 1);
                });
            }
            else
            {
                HeroDead(mOwner);
            }
        }
        else
        {
            UIDelayCall.Begin(gameObject, 1.0f, MoveCenter);
        }
    }

    public void Walk()
    {
        // Only acts when paused, so repeated calls do nothing.
        if (!mIsPause)
        {
            return;
        }

        mIsPause = false;

        // Before Start the scene objects do not exist yet, and Start begins the walk once it runs.
        if(!mIsStart)
        {
            return;
        }

        if (mChest.gameObject.activeSelf)
        {
            mChest.gameObject.SetActive(false);
        }

        if (mEnemy.gameObject.activeSelf)
        {
            mEnemy.gameObject.SetActive(false);
        }

        // The player is faded back in only if it was hidden or left away from the centre by a
        // battle.
        if (!mOwner.gameObject.activeSelf || mOwner.transform.localPosition.x != 0)
        {
            mOwner.FadeIn(1.0f);
        }

        mOwner.transform.localPosition = Vector3.zero;
        mOwner.Walk(5, 0.4f);
    }

    public void Stand()
    {
        mIsPause = true;

        if (!mIsStart)
        {
            return;
        }

        if (mChest.gameObject.activeSelf)
        {
            mChest.gameObject.SetActive(false);
        }

        if(mEnemy.gameObject.activeSelf)
        {
            mEnemy.gameObject.SetActive(false);
        }

        if (!mOwner.gameObject.activeSelf || mOwner.transform.localPosition.x != 0)
        {
            mOwner.FadeIn(1.0f);
        }

        mOwner.transform.localPosition = Vector3.zero;
        mOwner.Stand();
    }

    public void Story(ExploreAreaValue value)
    {
        // Fires three seconds before nexttime: nexttime 10 reveals the chest after 7 seconds, and
        // a nexttime of 3 or less schedules nothing.
        int time = value.nexttime - 3;
        if (time <= 0)
        {
            return;
        }

        UIDelayCall.Begin(gameObject, time, () =>
        {
            mIsPause = true;
            mOwner.Stand();
            mOwner.FadeOut(1.0f);

            mChest.transform.localPosition = new Vector3(0, -23, 0);
            mChest.gameObject.SetActive(true);
            mChest.alpha = 0;
            TweenAlpha.Begin(mChest.gameObject, 2, 1);
        });
    }

    public void Battle(ExploreAreaValue area, ExploreEventValue e)
    {
        // A battle is not started with less than 5 left; DoBattle uses the same threshold to end
        // one.
        if (area.nexttime < 5)
        {
            return;
        }

        XmlExploreCase xml = XmlModel.Get<XmlExploreCase>(e.event_id);
        if (xml == null)
        {
            return;
        }

        // 保存相关的数据
        mArea = area;
        mEvent = e;

        mIsPause = true;
        mOwner.Stand();
        // DoBattle runs when the player reaches -150, which starts the chain of rounds.
        mOwner.Move(new Vector3(-150, 0, 0), 0.5f, DoBattle);

        XmlHero hero = null;
        if (e.hero_id == 0)
        {
            // 如果ID等于0，则为BOSS，使用BOSS的身体数据
            hero = new XmlHero();
            hero.body_img = xml.boss_img;
            hero.quality = xml.quality;
        }
        else
        {
            // 玩家则使用武将数据
            hero = XmlModel.Get<XmlHero>(e.hero_id);
        }

        mEnemy.Data = hero;
        mEnemy.FadeIn(0.5f);
    }
}
