/*
 * Keeps a text label under a planet showing that planet's current unit count, reading
 * PlanetProperties from the parent object every frame.
 */
using UnityEngine;
using static Helper;

public class PlanetUnits : MonoBehaviour {

	GameObject _parent;						//parent of PlanetUnits (Planet)
	PlanetProperties properties;			//connection to PlanetProperties
	TextMesh text;							//Label component

	void Awake(){
		// The label must be a child of a planet with PlanetProperties, or Awake throws.
		_parent = gameObject.transform.parent.gameObject;		//find the planet!
		properties = _parent.GetComponent<PlanetProperties> ();	//planet script
		text = GetComponent<TextMesh> ();								//label
		// Shifts the label 5 units down in world space, below the planet.
		text.transform.position -= 5f * Vector3.up;				//move the label down
		gameObject.AddComponent<LookAt>();
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshed every frame, so unit changes show with no extra call.
		text.text = properties.unitsCount.ToString ();	//draw planet's soldiers count
	}
}
