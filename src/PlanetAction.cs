/*
 * Resolves a fleet that reaches its target planet. An explosion or a sparkle effect plays
 * depending on whether the owners match, and one second later the fleet's units either reinforce
 * the planet or fight its units.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PlanetAction : MonoBehaviour {
	PlanetProperties pp;
	// Use this for initialization
	void Awake () {		
		pp = gameObject.GetComponent<PlanetProperties>();	
	}

	void OnTriggerEnter(Collider other){
		MoveTo _ship = other.gameObject.GetComponent<MoveTo>();
	
		if(transform == _ship.target)
		{
			if(_ship.ownerID != pp.ownerID){
				GameObject effect = (GameObject) Resources.Load("Prefabs/Effects/SmallExplosion");
				GameObject.Instantiate(effect, transform.position, Quaternion.identity);
			}
			else{
				GameObject effect = (GameObject) Resources.Load("Prefabs/Effects/SparkleParticlesSecondary");
				GameObject.Instantiate(effect, transform.position, Quaternion.identity);
				effect = (GameObject) Resources.Load("Prefabs/Effects/SparkleParticles");
				GameObject.Instantiate(effect, transform.position, Quaternion.identity);
			}
			
			StartCoroutine("DestroyObject", new KeyValuePair<GameObject, float>(other.gameObject, 1.00f));
		}
		
	}
	
	IEnumerator DestroyObject(KeyValuePair<GameObject, float> data)
	{
		yield return new WaitForSeconds(data.Value);

		MoveTo mt = data.Key.GetComponent<MoveTo>();

		
		if(mt.ownerID == pp.ownerID){
			pp.unitsCount += mt.unitsCount;
		}else{			
			pp.unitsCount -= mt.unitsCount;
			// Example: 10 defenders hit by 15 attackers leave -5, so the planet changes owner with
			// 5 units, and an exact tie also captures it with 0 units. unitsIncome is the number
			// of seconds between growth ticks, so 1.0 makes the captured planet grow faster than
			// the default 2.0.
			if(pp.unitsCount <= 0){
				pp.unitsCount = -pp.unitsCount;
				pp.ownerID = mt.ownerID;
				pp.unitsIncome = 1.0f;
				gameObject.GetComponent<PlanetIcon>().ChangeIcon();	
			}
		}


		Destroy(data.Key);
	}
}
