/*
 * Animates one wandering monster on the city view. InitSprite picks a random sprite, places it in
 * one of several columns with jitter, fades it in and then starts RandomMove. Update moves it at
 * mMoveSpeed and clamps it to a fixed box; after it hits an edge, it waits one second and picks a
 * new direction. Explode hides the monster, plays the explosion and loot animations, flies the
 * loot toward a given point, and destroys the object before calling back; Lock and Unlock toggle
 * its collider.
 */
using UnityEngine;

public class CityMonster : MonoBehaviour
{
    /// <summary>
    /// Base speed in units per second; RandomMove picks a magnitude between 15 and 25, that is
    /// 20*3/4 to 20*5/4 with integer division.
    /// </summary>
    private const int speed = 20;
    public UISprite monster;
    public UIAnimation explosion;
    public UIAnimation loot;
    public UILabel goldLabel;
    public UILabel silverLabel;

    public int place;
    public bool isDead;

    private bool mMove;
    private Vector3 mMoveSpeed;

    void Update()
    {
        if (mMove)
        {
            Vector3 delta = mMoveSpeed * RealTime.deltaTime;
            Vector3 pos = transform.localPosition + delta;

            // The clamp box is x from -90 to 270 and y from -30 to 30; touching any edge stops
            // movement.
            if (pos.x < -90)
            {
                mMove = false;
                pos.x = -90;
            }
            if (pos.x > 270)
            {
                mMove = false;
                pos.x = 270;
            }
            if (pos.y < -30)
            {
                mMove = false;
                pos.y = -30;
            }
            if (pos.y > 30)
            {
                mMove = false;
                pos.y = 30;
            }

            transform.localPosition = pos;

            // Waits one second before choosing a new random direction; OnClick stops movement
            // without scheduling a new one, so a clicked monster stays put.
            if (mMove == false)
            {
                UIDelayCall.Begin(gameObject, 1f, new EventDelegate.Callback(RandomMove));
            }
        }
    }

    void OnClick()
    {
        mMove = false;
    }

    public void RandomMove()
    {
        mMoveSpeed = Vector3.zero;
        mMoveSpeed.x = NGUITools.RandomRange(-10, 10);
        mMoveSpeed.y = NGUITools.RandomRange(-10, 10);

        // A zero vector has no direction to normalize, so it draws again until at least one
        // component is nonzero.
        if (mMoveSpeed.x == 0 && mMoveSpeed.y == 0)
        {
            RandomMove();
            return;
        }
        mMoveSpeed = mMoveSpeed.normalized * (float)NGUITools.RandomRange(speed * 3 / 4, speed * 5 / 4);

        // Flips the sprite horizontally so it faces its direction of travel; it is unflipped when
        // moving left.
        if (mMoveSpeed.x < 0)
        {
            monster.transform.localScale = Vector3.one;
        }
        else
        {
            monster.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        mMove = true;
    }

    public void InitSprite(int pos)
    {
        place = pos;

        int random = NGUITools.RandomRange(1, 8);
        UIAtlas atlas = Resources.Load<UIAtlas>(AssetURI.GetMonsterPath("monster" + random));
        monster.atlas = atlas;
        monster.MakePixelPerfect();

        // Columns are 160 apart starting at -90: place 0 sits at -90, place 1 at 70, place 2 at
        // 230. Each axis then gets up to 30 units of jitter either way.
        Vector3 basePos = new Vector3(-90 + pos * 160, 0, 0);
        basePos.x = basePos.x + NGUITools.RandomRange(-30, 30);
        basePos.y = basePos.y + NGUITools.RandomRange(-30, 30);
        transform.localPosition = basePos;

        monster.alpha = 0f;
        TweenAlpha tween = TweenAlpha.Begin(monster.gameObject, 0.5f, 1f);
        // RandomMove starts once the 0.5 second fade-in finishes; the final true makes the
        // callback fire only once.
        EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(RandomMove), true);
    }

    public void Explode(int gold, int silver, Vector3 position, EventDelegate.Callback onFinish)
    {
        // Converts the given world-space point into this transform's local space for the loot
        // tween.
        Vector3 target = transform.InverseTransformPoint(position);
        monster.gameObject.SetActive(false);
        explosion.gameObject.SetActive(true);
        explosion.onFinished = () =>
        {
            Destroy(explosion.gameObject);
        };
        explosion.Play();
        string path = gold > 0 ? "gold" : "silver";
        UIAtlas atlas = Resources.Load<UIAtlas>(AssetURI.GetMonsterPath(path));
        UISprite sprite = loot.GetComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.MakePixelPerfect();
        loot.gameObject.SetActive(true);
        // After the loot animation, the loot moves to the target shifted 60 to the left over 0.5 s
        // while shrinking to half size and fading to 0.3. The end of the move destroys the whole
        // monster and then calls onFinish.
        loot.onFinished = () =>
        {
            target.x -= 60f;
            TweenPosition tweenPos = TweenPosition.Begin(loot.gameObject, 0.5f, target);
            tweenPos.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenPos.onFinished, () =>
            {
                Destroy(gameObject);
                onFinish();
            }, true);
            TweenScale tweenScale = TweenScale.Begin(loot.gameObject, 0.5f, new Vector3(0.5f, 0.5f, 1f));
            TweenAlpha tweenAlpha = TweenAlpha.Begin(loot.gameObject, 0.5f, 0.3f);
        };
        loot.Play();

        // When gold is shown, the silver label waits 0.2 s so the two amounts do not appear
        // together; with no gold, silver starts at once.
        float delay = 0f;

        if (gold > 0)
        {
            goldLabel.gameObject.SetActive(true);
            goldLabel.text = "+" + gold;
            delay = 0.2f;
            TweenPosition tween = goldLabel.GetComponent<TweenPosition>();
            EventDelegate.Add(tween.onFinished, () =>
            {
                Destroy(goldLabel.gameObject);
            });
        }

        if (silver > 0)
        {
            UIDelayCall.Begin(gameObject, delay, () =>
            {
                silverLabel.gameObject.SetActive(true);
                silverLabel.text = "+" + silver;
                TweenPosition tween = silverLabel.GetComponent<TweenPosition>();
                EventDelegate.Add(tween.onFinished, () =>
                {
                    Destroy(silverLabel.gameObject);
                });
            });
        }
    }

    public void Lock()
    {
        // Disabling the collider keeps NGUI clicks, and with them OnClick, from reaching this
        // monster.
        Collider collider = GetComponent<Collider>();
        collider.enabled = false;
    }

    public void Unlock()
    {
        Collider collider = GetComponent<Collider>();
        collider.enabled = true;
    }
}
