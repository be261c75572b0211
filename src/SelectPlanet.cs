/*
 * Marks a planet as selected by attaching a named, camera-facing copy of the prefab, and removes
 * that copy on deselection.
 */
using UnityEngine;

public class SelectPlanet : MonoBehaviour {

	//planet selection sprite! we can delete it later
	public GameObject prefab;
	
	//variable to prevent recursive loops
	private bool planetSelected = false;

	/*
	Planet selection mechanism,
	- To select planet, we make a planet a parent of "selection package"
	- "Selection package" contains plane and Lookat script
	*/

	//select planet
	public void SelectPlanetOn () {
		// The flag makes repeated selects and deselects do nothing, so only one marker exists per
		// planet.
		if(planetSelected == false){
			planetSelected = true;
			GameObject plane = Instantiate(prefab) as GameObject;
			Transform trans = plane.transform;
			trans.position = this.transform.position;
			trans.parent = this.transform;
			// The "_selected" name is how SelectPlanetOff finds the marker, so it depends on
			// planet names being unique.
			plane.name = this.name + "_selected";
			plane.AddComponent<LookAt>();
		}
	}

	//deselect planet
	public void SelectPlanetOff () {
		if(planetSelected == true){
			planetSelected = false;
			// GameObject.Find searches the whole scene by name, not just this planet's children.
			GameObject oldPlane = GameObject.Find(this.name + "_selected");
			if(oldPlane != null)
				Destroy(oldPlane);
		}
	}
}
