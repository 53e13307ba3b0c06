using UnityEngine;

/// <summary>
/// A behaviour that does its work in Start and then switches itself off, so it never ticks.
/// </summary>
public class DisableBehaviour : MonoBehaviour
{
    protected virtual void Start()
    {
        enabled = false;
    }
}
