/*
 * Jitters the transform along one axis every 0.05 s while the component is enabled. Shake starts
 * it and calls EndShake after the duration, and EndShake disables it and recenters the transform.
 */
using UnityEngine;

public class BattleSceneShaker : MonoBehaviour
{
    public enum Type
    {
        Horizontal,
        Vertical
    }

    private Type mType;
    private float mTime;

    private int mMin = 1;
    private int mMax = 4;

    private void Update()
    {
        mTime += Time.deltaTime;
        if (mTime >= 0.05f)
        {
            // Subtracting the interval rather than resetting to zero keeps the 0.05 s rhythm
            // despite uneven frames.
            mTime -= 0.05f;
            DoShake();
        }
    }

    private void DoShake()
    {
        Vector3 position = transform.localPosition;
        // Offset is a random integer between mMin and mMax times 0.2% of RealHeight, e.g. 3 with
        // RealHeight 1000 gives 6; the sign flips against the current position so it alternates
        // sides.
        float value = NGUITools.RandomRange(mMin, mMax) * Config.RealHeight * 0.002f;
        if(mType == Type.Vertical)
        {
            if (position.y > 0)
                value = -value;
            position.y = value;
        }
        else
        {
            if (position.x > 0)
                value = -value;
            position.x = value;
        }
        transform.localPosition = position;
    }

    public void Shake(float duration, Type type)
    {
        StartShake(type);
        UIDelayCall.Begin(gameObject, duration, EndShake);
    }

    public void StartShake(Type type, int min = 1, int max = 4)
    {
        // A running shake is not restarted; its type and range stay until EndShake.
        if (enabled)
            return;

        mType = type;
        mTime = 0;
        mMin = min;
        mMax = max;

        enabled = true;
    }

    public void EndShake()
    {
        enabled = false;
        transform.localPosition = Vector3.zero;
    }
}
