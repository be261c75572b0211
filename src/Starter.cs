/*
 * Empty behaviour: all three Unity callbacks do nothing.
 */
using UnityEngine;

public class Starter : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
	}

	void Update() {
	}
}
