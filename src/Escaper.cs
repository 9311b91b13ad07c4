/*
 * Keeps one persistent instance across scenes by destroying later copies, and Escape toggles
 * fullscreen.
 */
using UnityEngine;

public class Escaper : MonoBehaviour {
	static bool _hasInit;

	void Awake() {
		if(_hasInit) {
			Destroy(gameObject);
		}else{
			_hasInit = true;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Screen.fullScreen = !Screen.fullScreen;
		}
	}
}
