/*
 * Lazily creates a singleton component on its own new GameObject, offering an ad-showing method
 * that takes a position.
 */
using UnityEngine;

public class AdsManagerScript : MonoBehaviour {
	private static bool TEST;
	static AdsManagerScript _singleton = null;
	public static AdsManagerScript singleton {
		get {
			// Unity's overloaded null check also treats a destroyed instance as null, so the next
			// access builds a new one.
			if(_singleton == null) {
				GameObject go = new GameObject();
				_singleton = go.AddComponent<AdsManagerScript>();
				
				go.name = "AdsManagerScriptSingleton";
			}
			return _singleton;
		}
	}

	public void ShowAds (AdPosition position){
	}

}
