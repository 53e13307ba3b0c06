// Stands in for the platform SDK: the Java class com.unity3d.player.UnityPlayer whose static currentActivity is the
// SDK's activity that FanAndroidPlatform calls (see SdkActivity).
using UnityEngine;

public class UnityPlayer
{
	public SdkActivity currentActivity;

	// Registers the Java side with the engine stand-in. successCode is (int)Sdk_CallBack.CallBack_Success, which the
	// game's callbacks compare with; the host passes it since this assembly cannot see the game's types.
	public static SdkActivity Register(int successCode)
	{
		UnityPlayer player = new UnityPlayer();
		player.currentActivity = new SdkActivity(successCode);
		AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", player);
		return player.currentActivity;
	}
}
