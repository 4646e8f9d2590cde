/*
 * Base for persistent listener components. Create builds a GameObject kept across scene loads and
 * adds T. AddComponent runs Awake at once, so by the time Create returns, the object is already
 * renamed to GAME_OBJECT_NAME.
 */
using UnityEngine;

public abstract class CallBackListenerBase<T> : MonoBehaviour where T : CallBackListenerBase<T> {
	public abstract string GAME_OBJECT_NAME { get; }

	public static T Create() {
		GameObject obj = new GameObject("CallBackListenerBase");
		GameObject.DontDestroyOnLoad(obj);
		return obj.AddComponent<T>();
	}

	private string typeName;

	protected virtual void Awake() {
		typeName = typeof(T).Name;
		Log("[Awake]");
		base.gameObject.name = GAME_OBJECT_NAME;
	}


	protected virtual void Log(string msg) {
		// Log lines carry a local timestamp and T's type name.
		Debug.Log(System.DateTime.Now.ToString() + " [" + typeName + "]" + " - " + msg);
	}
}
