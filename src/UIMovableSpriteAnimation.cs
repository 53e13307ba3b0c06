using UnityEngine;

/// <summary>
/// A frame animation that can also travel: Move sends it to a local position at a speed in units
/// a second; on arrival it stops, runs onMoveFinished and, with destroyOnFinish, destroys its
/// object. Invert flips it upside down.
/// </summary>
public class UIMovableSpriteAnimation : UIAnimation
{
    public EventDelegate.Callback onMoveFinished;

    private bool mMoving;
    private float mSpeed;
    private Vector3 mTarget;

    public void Invert(bool invert)
    {
        Vector3 scale = transform.localScale;
        scale.y = invert ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y);
        transform.localScale = scale;
    }

    public void Move(float speed, Vector3 target)
    {
        mSpeed = speed;
        mTarget = target;
        mMoving = true;
    }

    protected override void Update()
    {
        base.Update();

        if (!mMoving)
        {
            return;
        }
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, mTarget, mSpeed * Time.deltaTime);
        if (transform.localPosition != mTarget)
        {
            return;
        }

        mMoving = false;
        isPlay = false;
        if (onMoveFinished != null)
        {
            onMoveFinished();
        }
        if (destroyOnFinish)
        {
            Destroy(gameObject);
        }
    }
}
