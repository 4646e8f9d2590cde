/*
 * Sends each analytics event to the Java helper's UMEvent with an empty second argument; Init and
 * lifecycle hooks do nothing.
 */
using UnityEngine;

public class WonderTracker : ITracker {
	public void CallEvent(string _eventName) {
	    _ajc.CallStatic("UMEvent",new object[] {
            _eventName,"",
        });
	}
    private AndroidJavaObject _ajc = new AndroidJavaObject("com.wonder.unionsdk.UnionSdkUtils", new object[0]);
	public void Init() {
	}
	public void OnAppPause() {
	}
	public void OnAppStart() {
	}
}
