/*
 * Draws two buttons that send a fleet between the scene objects named "Planet1" and "Planet2", in
 * either direction.
 */
using UnityEngine;

public class myGUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnGUI() {
		// Both buttons look their planets up by exact name at the moment of the click.
		if(GUI.Button(new Rect(10,10,100,40), "a - > b"))
		{
			GameObject.Find("Planet2").GetComponent<FleetSpawner>().SendTo(GameObject.Find("Planet1"));
		}
		
		if(GUI.Button(new Rect(10,60,100,40), "a < - b"))
		{
			GameObject.Find("Planet1").GetComponent<FleetSpawner>().SendTo(GameObject.Find("Planet2"));
		}
	}
	// Update is called once per frame
	void Update () {
	}
}
