using UnityEngine;

#if UNITY_IOS
using System.Runtime.InteropServices;
#endif

public class NativeReviewRequest
{

#if UNITY_IOS
	[DllImport("__Internal", EntryPoint = "RequestReview")]
	private static extern void NativeRequestReview(); 
#endif

	public static void RequestReview()
	{
#if UNITY_IOS
		if(UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone5 ||
			UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone5C ||
			UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone5S ||
			UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone5Unknown)
		{
			Debug.Log("Native Review is not supported on iOS 5");
		}
		else
		{
			//Do the iOS native version!
			Debug.Log("Requesting Native iOS Review");
			if (!Application.isEditor)
			    NativeRequestReview ();
		}

#endif
	}
}
