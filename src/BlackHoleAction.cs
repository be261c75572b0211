/*
 * Decides the fate of a fleet that flies into the black hole, using two rolls from 0 to 99, since
 * Random.Range with ints excludes its upper bound. The first roll lets the fleet survive only when
 * it is at most the fleet's unitsCount, so bigger fleets survive more often. The second roll then
 * picks one prize or destruction.
 */
using System;
using UnityEngine;

public class BlackHoleAction : MonoBehaviour {

	bool inRange(int x, int from, int to){
		return x >= from && x <= to;
	}

	void OnTriggerEnter(Collider other) {

		MoveTo otherMT = other.gameObject.GetComponent<MoveTo>();
		int roll = UnityEngine.Random.Range(0, 100);
		// Example: a 30-unit fleet survives when the roll is 0 to 30, which is 31 chances in 100.
		if(inRange(roll, 0, otherMT.unitsCount)){
			roll = UnityEngine.Random.Range(0, 100);
			// The ranges do not overlap, so at most one branch runs for a roll: 90-99, 70-89,
			// 40-69 or 0-39.
			if(inRange(roll, 90, 100)){
				Prize1(otherMT);
			}
			if(inRange(roll, 70, 89)){
				Prize2(otherMT);
			}
			if(inRange(roll, 40, 69)){
				Prize3(otherMT);
			}
			if(inRange(roll, 0, 39)){											
				Destroy(other.gameObject);
			}
		}else{
			Destroy(other.gameObject);
		}

		
	}

	void Prize3(MoveTo otherMT){
		GetComponent<FleetSpawner>().ReturnFleet(otherMT.unitsCount * 3, otherMT);
	}

	void Prize2(MoveTo otherMT){
		// Destroy takes effect at the end of the frame, so otherMT's fields can still be read
		// below.
		Destroy(otherMT.gameObject);
		
		FleetSpawner spawner = GetComponent<FleetSpawner>();
		
		GameObject[] PlanetTable = GameObject.FindGameObjectsWithTag("Planet");
		foreach (GameObject planet in PlanetTable) {
			if(planet.GetComponent<PlanetProperties>().ownerID == otherMT.ownerID){
				spawner.SpawnFleet(planet, otherMT.unitsCount, planet);
			}
		}
	}

	void Prize1(MoveTo otherMT){
		GetComponent<FleetSpawner>().ReturnFleet(otherMT.unitsCount, otherMT);
		GameObject[] PlanetTable = GameObject.FindGameObjectsWithTag("Planet");
		foreach (GameObject planet in PlanetTable) {
			PlanetProperties _planetProp = planet.GetComponent<PlanetProperties>();
			if(_planetProp.ownerID == otherMT.ownerID){
				_planetProp.StartBonus(otherMT.unitsCount);				
			}
		}
	}
}
