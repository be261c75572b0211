/*
 * Creates an icon object 3 units above the planet as its child, named after the planet plus
 * "Icon". ChangeIcon finds that object by name, gives it the owner's icon material and tints
 * playerColor with PlanetColor. PlanetAction calls ChangeIcon on capture.
 */
using UnityEngine;

public class PlanetIcon : MonoBehaviour {
	public GameObject playerColor;
	// Use this for initialization
	void Start () {
		GameObject icon = Resources.Load("Prefabs/Objects/Icon") as GameObject;
		icon.renderer.material = Resources.Load("Materials/icon" + this.GetComponent<PlanetProperties>().ownerID) as Material;
		GameObject go = Instantiate(icon, transform.position + 3.0f * Vector3.up, Quaternion.identity) as GameObject;
		go.name = this.name + "Icon";
		go.transform.parent = this.transform;
		ChangeIcon();
	}
	
	public void ChangeIcon(){
		byte owner = this.GetComponent<PlanetProperties>().ownerID;
		GameObject.Find(this.name + "Icon").renderer.material = (Material) Resources.Load("Materials/icon" + owner);
		playerColor.renderer.material.color = PlanetColor.GetColor(owner);
	}
	// Update is called once per frame
	void Update () {
		
	}
}
