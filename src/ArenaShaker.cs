/*
 * Jitters an object sideways: after the delay it moves the local x once per 0.05 seconds of play
 * until the duration runs out, then restores the saved position and disables itself. Shake
 * restarts the effect from the current position.
 */
using UnityEngine;

/// <summary>
/// 竞技场震动效果
/// </summary>
public class ArenaShaker : MonoBehaviour
{
    public float delay;
    public float duration;

    private Vector3 save;

    private float time;
    private void Start()
    {
        save = transform.localPosition;
    }
    void Update()
    {
        delay -= Time.deltaTime;
        if (delay <= 0)
        {
            if (duration > 0)
            {
                time += Time.deltaTime;

                if (time >= 0.05f)
                {
                    // Each step spends 0.05 of duration, so a duration of 0.3 gives six steps.
                    duration -= 0.05f;
                    time -= 0.05f;
                    DoShake();
                }
            }
            else
            {
                transform.localPosition = save;
                enabled = false;
            }
        }
    }
    private void DoShake()
    {
        Vector3 newP = transform.localPosition;
        float range = NGUITools.RandomRange(15, 20) * Config.RealHeight * 0.002f;
        // Moves toward the opposite side of the saved x from where the object is now.
        if (newP.x > save.x)
        {
            range = -range;
        }
        newP.x += range;
        transform.localPosition = newP;
    }
    public void Shake(float delayTime, float durationTime)
    {
        save = transform.localPosition;
        delay = delayTime;
        duration = durationTime;
        enabled = true;
    }
}
