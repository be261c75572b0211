using UnityEngine;

public class MoveTo : MonoBehaviour {

	public GameObject fromHome;		//planet (or black hole) the fleet was sent from
	public Transform target;		//where the fleet flies
	public int unitsCount;			//units carried by the fleet
	public byte ownerID;			//owner of the units
	public float speed = 10.0f;		//units per second

	// Update is called once per frame
	void Update () {
		Vector3 way = target.position - transform.position;
		float step = speed * Time.deltaTime;
		if(way.magnitude <= step){
			transform.position = target.position;		//stop on the target
		}else{
			transform.position += way.normalized * step;
		}
	}
}
