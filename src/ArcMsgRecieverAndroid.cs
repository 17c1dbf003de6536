using UnityEngine;

public class ArcMsgRecieverAndroid : MonoBehaviour
{

	static ArcMsgRecieverAndroid Singleton = null;

	/// <summary>
	/// Done in Awake so the activity handle exists before any Start runs.
	/// </summary>
	void Awake()
	{
        //Init the JNI platform
        ArcPlatform_Android.initJNI();
    }

	// Use this for initialization
	void Start ()
	{      
		Singleton = this;
	}

}
