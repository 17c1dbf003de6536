/*
 * Keeps the attached GameObject alive when new scenes are loaded.
 */
using UnityEngine;

public class NotDestroy : MonoBehaviour {
	void Awake () {
        GameObject.DontDestroyOnLoad(this.gameObject);
    }
}
