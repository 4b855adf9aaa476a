// Stand-in for NGUI, the game's interface plug-in: only the members the game's scripts call.
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = string.Empty;
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate (GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get (GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener> ();
		return listener != null ? listener : go.AddComponent<UIEventListener> ();
	}
}

public static class UICamera {
	// True when the point falls on an active widget that listens for clicks; widgets are placed
	// by their position and localScale in screen pixels.
	public static bool Raycast (Vector3 inPos, out RaycastHit hit) {
		hit = new RaycastHit ();
		return PlayerLoop.objects.Any (g => g.activeInHierarchy && g.GetComponent<UIEventListener> () != null
			&& System.Math.Abs (inPos.x - g.transform.position.x) <= g.transform.localScale.x / 2
			&& System.Math.Abs (inPos.y - g.transform.position.y) <= g.transform.localScale.y / 2);
	}
}

public class Localization : MonoBehaviour {
	public static Localization instance;
	public string currentLanguage;

	void Awake () {
		instance = this;
	}
}
