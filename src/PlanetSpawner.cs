/*
 * Builds the planet map on the server and every peer. GenerateLevelValues picks names, owners,
 * material indices and random positions for all planets. It packs them with Parser and broadcasts
 * the pack through the SendMapPack RPC, which hands it to Parser.generateFromValues on every peer.
 * GenerateMap spawns each planet through SpawnPlanet, which records it in planetsOnScene, and then
 * broadcasts DeviceReady. Owner byte 0xFF marks an unowned planet throughout.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using static Helper;

public class PlanetSpawner : MonoBehaviour { //Script used only by server

	//posisions and prefab for planets
	public Vector3[] PlanetPosition;
	/// <summary>
	/// Loaded once in Awake; SpawnPlanet instantiates it for every planet, so Awake must run before
	/// any spawn.
	/// </summary>
	private GameObject planetPref;

	//maxmimum couny of diffrent prefabs

	public int availablePlanets = 1;

	//List of planets on scene
	public List<GameObject> planetsOnScene = new List<GameObject>();


	//Per player
	public int planetsForPlayers = 1;
	/// <summary>
	/// Starting units for planets whose owner is not 0xFF; unowned planets start with otherUnits
	/// instead.
	/// </summary>
	public int unitsForPlayers = 10;

	//others
	public int otherPlanets = 3;
	public int otherUnits = 5;

	//Material table is 0 - 255;
	//0 is player default material

	private int minRange = -25;
	/// <summary>
	/// Passed to the int overload of Random.Range, which excludes the upper bound, so each
	/// coordinate is a whole number from -25 to 24.
	/// </summary>
	private int maxRange = 25;

	//constructor
	void Awake(){
		//loading prefab
		planetPref = Resources.Load("Prefabs/Objects/Planet") as GameObject;
		//initalize position array
		PlanetPosition = new Vector3[10];		
		// Fills ten random positions; GetPlanetPosition accepts indices 0 to 9 only.
		for(int i =0; i < 10; i++)
		{
			PlanetPosition[i] = new Vector3(UnityEngine.Random.Range(minRange,maxRange),
			                                UnityEngine.Random.Range(minRange,maxRange),
			                                UnityEngine.Random.Range(minRange,maxRange));
		}
	}

	//compare vectors
	public bool inVector3Range(Vector3 v1, Vector3 v2, float range)
	{
		// Per-axis box test with strict bounds: v1=(1,0,0), v2=(0,0,0), range 1 fails because 1 <
		// 1 is false.
		if(v1.x < v2.x + range && v1.x > v2.x - range 
		&& v1.y < v2.y + range && v1.y > v2.y - range 
		&& v1.z < v2.z + range && v1.z > v2.z - range)
		{
			return true;
		}
		return false;
	}

	public void SpawnPlanet(string name, int planetImage, Vector3 pos, byte ownerID)
	{
		//spawnowanie planet/
		GameObject gm =  Instantiate(planetPref, pos, Quaternion.identity ) as GameObject;
		gm.name = name;
		// The prefab must carry PlanetProperties, or the next line throws.
		PlanetProperties properties = gm.GetComponent<PlanetProperties>();
		properties.ownerID = ownerID;
		// 0xFF is the unowned marker; every other value, including 0, counts as a player and gets
		// the player unit count.
		if (ownerID != 0xFF) {
			properties.unitsCount = unitsForPlayers;
		} else {
			properties.unitsCount = otherUnits;
		}
		properties.planetName = name;
		// The material comes from the index by path, so planetImage 2 loads "Materials/Planet_2".
		gm.renderer.material = Resources.Load("Materials/Planet_"+planetImage) as Material;
		//dodajemy planety do pola;
		planetsOnScene.Add(gm);
	}
	
	public void GenerateRandomPlanet(int count){
		// Always spawns three planets; count only goes into the names, so count 4 gives
		// "BlankPlanet40", "BlankPlanet41" and "BlankPlanet42".
		for (int i = 0; i < 3; ++i)
		{
			Vector3 position = new Vector3(UnityEngine.Random.Range(minRange,maxRange),
			                          UnityEngine.Random.Range(minRange,maxRange),
			                          UnityEngine.Random.Range(minRange,maxRange));
			// Owner 0xFF makes these unowned, and their material index starts at 1 so index 0
			// stays with player planets.
			SpawnPlanet("BlankPlanet" + count + i , 
			            UnityEngine.Random.Range(1,availablePlanets),
			            position, 
			            0xFF);
		}
	}


	/// <summary>
	/// Indexes the ten positions filled in Awake; any other index throws.
	/// </summary>
	public Vector3 GetPlanetPosition(int planetPosIdx) {
		return PlanetPosition[planetPosIdx];
	}

	/// <summary>
	/// Received pack text goes straight to Parser.unpackUnitsNOwners.
	/// </summary>
	[RPC]
	public void PlanetSync(string pack) {
		Parser.unpackUnitsNOwners(pack);
	}

	public void GenerateLevelValues(int numOfPlayers) {
		// Equals (planetsForPlayers + otherPlanets) * numOfPlayers; with defaults 1 and 3 and two
		// players that is 8.
		int planetCount = planetsForPlayers * numOfPlayers + otherPlanets * numOfPlayers; //number of planets to generate

		string[] names = new string[planetCount];
		Vector3[] planetPositions = new Vector3[planetCount];
		int[] materials = new int[planetCount];
		byte[] owners = new byte[planetCount];

		// The seed is the current millisecond, so it only takes values 0 to 999.
		UnityEngine.Random.seed = System.DateTime.Now.Millisecond;
		for (int i = 0; i < numOfPlayers; ++i) {
			//planets for players
			
			for (int j = 0; j < planetsForPlayers; ++j) {
				// Player planets fill the front block: with one per player, player 0 gets index 0
				// and player 1 gets index 1.
				int idx = i * planetsForPlayers + j;
				names[idx] = "Planet" + i + j;
				owners[idx] = (byte)i;
				materials[idx] = 0;
			}

			//other planets
			for (int k = 0; k < otherPlanets; ++k) {
				// Blank planets follow that block: with 3 each and two players, player 0 fills 2
				// to 4 and player 1 fills 5 to 7, named "Blank0" to "Blank5".
				int idx  = i * otherPlanets + k + numOfPlayers * planetsForPlayers;
				names[idx] = "Blank" + (i * otherPlanets + k);
				owners[idx] = 0xFF;
				materials[idx] = UnityEngine.Random.Range(1, availablePlanets);
			}
		}

		// Positions are rolled once here and shipped in the pack, so every peer places planets at
		// the same spots.
		for (int n = 0; n < planetCount; ++n)
			planetPositions[n] = new Vector3(UnityEngine.Random.Range(minRange, maxRange),
			                                 UnityEngine.Random.Range(minRange, maxRange),
			                                 UnityEngine.Random.Range(minRange, maxRange));

		string pack = Parser.valuesToGenerate(names, planetPositions, materials, owners);
		// RPCMode.All also runs SendMapPack on this machine, so the server builds its map through
		// the same path as the clients.
		networkView.RPC("SendMapPack", RPCMode.All, pack);
	}
	
	[RPC]
	void SendMapPack(string pack)	{
		Parser.generateFromValues(pack);
	}

	/// <summary>
	/// Arrays run in parallel: entry i of each describes one planet.
	/// </summary>
	public void GenerateMap(string[] name, Vector3[] pos, int[] mat, byte[] owners) {
		//WARNING: name.Length, pos.Length and mat.Length should be equal!
		for (int i = 0; i < name.Length; i++) {
			// A failing entry, such as an index past the end of a shorter array, is logged and
			// skipped so the remaining planets still spawn.
			try {
				SpawnPlanet(name[i], mat[i], pos[i], owners[i]);
			} catch (Exception e) {
				Debug.Log("Coś nie pykło przy generowaniu mapy");
				Debug.Log(e);
			}
		}
		// Readiness is announced only after the whole loop, through the NetworkManager object
		// found by its container name.
		NetworkManager nwManager = GameObject.Find(Container.NetworkManager.ToString()).GetComponent<NetworkManager>();
		nwManager.networkView.RPC("DeviceReady", RPCMode.All);
	}
}
