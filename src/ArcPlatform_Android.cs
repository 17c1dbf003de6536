using UnityEngine; 

public class ArcPlatform_Android {
	//Assign the JNI object
	protected static AndroidJavaObject jo = null; 
	
	//Init the JNI
	public static void initJNI()
	{
		// Fetched once; later calls keep the cached activity.
		if (jo == null) 
        { 
            // Should not be here, but in main activity. 
            // Get unity player,all by Java API.
            using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
                {jo = cls.GetStatic<AndroidJavaObject>("currentActivity");}
		}

	}


	//Call JNI
	public static void setNotify( string delay_seconds, string request_code, string title, string content )
    {
		// These calls go to methods on the Unity player activity, so initJNI must have run first
		// or jo is still null.
		jo.Call("setAlarm", delay_seconds, request_code, title, content );
	}
	
	public static void cancelNotify(string request_code, string title, string content )
    {
		Debug.Log(jo == null);
        jo.Call("cancelAlarm", request_code, title, content );
	}
}
