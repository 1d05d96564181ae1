/*
 * Gives T a lazily found, cached static Instance, searched again whenever null.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : Object {
	private static T _Instance;
	public static T Instance {
		get {
			if (_Instance == null) {
				_Instance = FindObjectOfType<T>();
			}
			return _Instance;
		}
	}
}
