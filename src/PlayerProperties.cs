/*
 * Holds a player's name, network ID and planet list as plain auto-properties; PlanetList starts
 * null until it is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

//fixx
public class PlayerProperties : MonoBehaviour {

	public string Name {
		get;
		set;
	} 

	//playerId, used in network communication
	//only one rule: nulp player is a SERWEEER
	public byte Id {
		get;
		set;
	}

	public List<GameObject> PlanetList {
		get;
		set;	
	}
}
