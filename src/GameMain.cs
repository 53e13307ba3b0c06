using UnityEngine;

/// <summary>
/// The component of the scene "Main": opens Login, drives the socket and UpdateManager once a frame and tells
/// GlobalModel's "Pause" observers when the application is paused (true) or resumed (false).
/// </summary>
public class GameMain : MonoBehaviour
{
    void Start()
    {
        // Not made ModuleManager.Current: Login shows PreAnnouncement over itself before the player enters, and
        // ModuleManager.Show destroys a Current module whose controller IsCorss.
        ModuleManager.Show("Login", null);
    }

    void Update()
    {
        SocketManager.GetInstance().Update(Time.deltaTime);
        UpdateManager.GetInstance().Update(Time.deltaTime);
    }

    void OnApplicationPause(bool paused)
    {
        ModelManager.GetModel<GlobalModel>().NotifyAnObserver("Pause", paused);
    }
}
