using UnityEngine;

/// <summary>
/// Calls back once after a delay, while its object is active. Begin puts the call on the object,
/// reusing an idle UIDelayCall there, so calls pending at the same time each keep their own.
/// Disabling the component, or destroying the object, cancels the call.
/// </summary>
public class UIDelayCall : MonoBehaviour
{
    private float mDelay;
    private EventDelegate.Callback mCallback;

    public static UIDelayCall Begin(GameObject go, float delay, EventDelegate.Callback callback)
    {
        UIDelayCall call = null;
        foreach (UIDelayCall c in go.GetComponents<UIDelayCall>())
        {
            if (!c.enabled)
            {
                call = c;
                break;
            }
        }
        if (call == null)
        {
            call = go.AddComponent<UIDelayCall>();
        }
        call.mDelay = delay;
        call.mCallback = callback;
        call.enabled = true;
        return call;
    }

    private void Update()
    {
        mDelay -= Time.deltaTime;
        if (mDelay > 0f)
        {
            return;
        }
        enabled = false;
        EventDelegate.Callback callback = mCallback;
        mCallback = null;
        if (callback != null)
        {
            callback();
        }
    }
}
