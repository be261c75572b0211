/*
 * Jitters a sprite around its parent and keeps it facing the camera.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour {
	//script for drawing assets
	public Transform cam;				//main camera transform
	Vector3 pos;						//actual position
	public int shakeSpeed = 3;			//shake speed
	Transform parent;					//script is attached to the child of "selectedPlanet" , we need to find that
	// Use this for initialization

	IEnumerator ShakeShakeBaby() {
		//we make it in a routine mainly to make it less laggy
		while (true) {
			// The int overload excludes the maximum, so each offset is -3 to 2 around the current
			// position.
			int x = Random.Range(-3,3);
			int y = Random.Range(-3,3);
			int z = Random.Range(-3,3);
			pos = new Vector3 (x + transform.position.x, 
			                   y + transform.position.y, 
			                   z + transform.position.z);		//make wanted position for shaking
			// A target more than 2.5 units from the parent snaps back to the parent, so the jitter
			// stays near it.
			if(Vector3.Distance(pos,parent.position) > 2.5f)	//if we dont want secs or millis
			{
				pos = parent.position;
			}
			// A new target is chosen every 0.2 seconds, while Update moves toward it each frame.
			yield return new WaitForSeconds(.2f);
		}
	}

	void Start () {
		// The object must have a parent, or Start throws.
		parent = transform.parent.transform;					//found it!
		cam = Camera.main.transform;							//camera.main is slow, so we want to cache it as variable
		//we did this because I dont have patiance to make it in right way
		StartCoroutine("ShakeShakeBaby", true);
	}
	
	// Update is called once per frame
	void Update () {
		// Moves a fraction deltaTime * shakeSpeed of the remaining gap: at 60 fps with speed 3
		// that is 5% per frame.
		transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * shakeSpeed);		//fixx
		transform.LookAt(cam.position);			
		// The turn of 180 degrees about up comes after LookAt.
		transform.Rotate(Vector3.up, 180f); 						//hard fixx - this is problem with sprite's texture
	}
}		
