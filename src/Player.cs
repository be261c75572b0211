/*
 * Sets up a player object and turns planet clicks into fleet moves. Awake finds scene objects by
 * name, takes the player ID from the networked player count and registers the player.
 * AddSelectedPlanet toggles selection of owned planets. Once planetToMove is set, PlayerMovement
 * sends one PlayerMovementRPC per selected source, and each receiving peer starts the fleet with
 * FleetSpawner.SendTo and clears the selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Helper;

/* Player class is used to create a player's game character and manage it. 
*/
/// @summary Main class that manages player-related methods
public class Player : MonoBehaviour { //asssigned to player

	//list of planets selected to send
	public List<GameObject> selectedPlanet = new List<GameObject>();
	//planet that is the object of sending
	public GameObject planetToMove;

	/// <summary>
	/// Empty list.
	/// </summary>
	private List<Player> currentPlayers = new List<Player>();

	//Handles
	private GameObject gameManager;
	private CameraControl cameraScript;
	private PlayerProperties playerProperties;    //player's properties class

	private NetworkManager networkManager;		//network manager class
	/// <summary>
	/// Filled in LoadReferences.
	/// </summary>
	private PlanetSpawner planetSpawner;		//just for debugging

	private int playerCount;					//players count when joining
	private bool networkEnabled = true;			//for debugging


	/// <summary>
	/// LoadReferences has to run first, since everything below uses the handles it fills.
	/// </summary>
	private void Awake() {
		LoadReferences();
		if (networkEnabled) {
			// The count is read before this player is added, so the first player gets ID 0 and the
			// second gets ID 1.
			playerCount = networkManager.playersList.Count;
		} else {
			playerCount = 0;
		}
		playerProperties.Id = (byte)playerCount;
		playerProperties.Name = "Player_" + playerCount;
		gameObject.name = "Player_" + playerCount;
		if (networkEnabled) {
			networkManager.playersList.Add(gameObject);
		}
		cameraScript.SetPlayer(gameObject);
	}

	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Both branches run PlayerMovement; only the owning instance also runs CheckIsWin.
		if (networkView.isMine) {
			PlayerMovement();
			CheckIsWin();
		} else {
			PlayerMovement();
		}
	}

	public void CheckIsWin() {
	}

	//add planet to the list
	public void AddSelectedPlanet(GameObject newPlanet) {
		SelectPlanet selection = newPlanet.GetComponent<SelectPlanet>();

		// Clicking a selected planet deselects it whatever its owner; selecting needs ownerID to
		// match this player's Id.
		if(selectedPlanet.Contains(newPlanet)) {		//if planet is selected, we deselect it
			selectedPlanet.Remove(newPlanet);
			selection.SelectPlanetOff();
		}
		else if(newPlanet.GetComponent<PlanetProperties>().ownerID == playerProperties.Id){
			selection.SelectPlanetOn();
			selectedPlanet.Add(newPlanet);
		}
	}

	//deselect selected planet
	public void RemoveSelectionFromPlanets() {
		int count = selectedPlanet.Count;
		for (int i = 0; i < count; i++) {
			selectedPlanet[i].GetComponent<SelectPlanet>().SelectPlanetOff();
		}
		selectedPlanet.Clear();
	}

	//Get Player's planet count
	public int GetPlayerPlanetsCount() {
		// Only objects tagged Planet are counted, and unowned planets (0xFF) only match a player
		// with Id 255.
		GameObject[] tmpPlanet = GameObject.FindGameObjectsWithTag(TagsEnum.Planet.ToString());  //pitolowy find game object
		PlanetProperties[] tmpPlanetProperties = new PlanetProperties[tmpPlanet.Length];
		int count = 0;
		for (int i = 0; i < tmpPlanetProperties.Length; i++) {
			tmpPlanetProperties[i] = tmpPlanet[i].GetComponent<PlanetProperties>();
			if (tmpPlanetProperties[i].ownerID == playerProperties.Id) {
				count++;
			}
		}
		return count;
	}

	//move soldiers!
	private void PlayerMovement(){
		// Nothing happens until a target is set and at least one source is selected.
		if (planetToMove == null || selectedPlanet.Count == 0)
			return;

		List<string> selectedPlanetNames = new List<string>(); //string who want to send
		// Dropping the target from the sources keeps a planet from sending a fleet to itself.
		selectedPlanet.Remove (planetToMove);	//fixx

		selectedPlanet.ForEach (x => {selectedPlanetNames.Add(x.name);});	//making string name list
		selectedPlanet.ForEach (x => Debug.Log(x.name));

		foreach (string selectedPlanetName in selectedPlanetNames) {
			if (networkEnabled) {
				// RPCMode.All runs the move on this machine as well as on every peer; offline, it
				// is called directly.
				networkView.RPC ("PlayerMovementRPC", RPCMode.All, selectedPlanetName, planetToMove.name);	//avaliable only on local game
			} else {
				PlayerMovementRPC (selectedPlanetName, planetToMove.name);
			}
		}
		
		RemoveSelectionFromPlanets ();		//unselect selected planets
		// Clearing the target makes the next frame return at the guard.
		planetToMove = null;				//just to prevent looping
	}

	[RPC]
	private void PlayerMovementMultiRPC(string[] selectedPlanetToMove ,string moveToPlanet	) {
		// An empty source list or an empty target name ends the call.
		if (selectedPlanetToMove.Length == 0 || string.IsNullOrEmpty (moveToPlanet)) {
			return;
		}
		int sum = selectedPlanetToMove.Length;
		GameObject findObj = GameObject.Find(moveToPlanet);			//wanted planet

		foreach ( string go in selectedPlanetToMove){
			Debug.Log(go);
		}

		// Only the owning instance passes the call on to the other peers.
		if (networkView.isMine) {
			networkView.RPC("PlayerMovementRPC", RPCMode.Others, selectedPlanetToMove, moveToPlanet);
		}

		for (int i = 0; i < sum; i++) {
			GameObject.Find(selectedPlanetToMove[i]).GetComponent<SelectPlanet>().SelectPlanetOff();
		}
		selectedPlanetToMove = null;								//clean up selected planets
	}

	//RPC communication
	[RPC]
	private void PlayerMovementRPC(string selectedPlanetToMove ,string moveToPlanet	) {
		// Planets are looked up by name, so names must be the same on every peer;
		// GenerateLevelValues sends them in the map pack.
		GameObject findObj = GameObject.Find(moveToPlanet);			//wanted planet
		GameObject.Find(selectedPlanetToMove).GetComponent<FleetSpawner>().SendTo(findObj);		//find planet to send
		GameObject.Find(selectedPlanetToMove).GetComponent<SelectPlanet>().SelectPlanetOff();
	}

	[RPC]
	private void SetCameraLook() {
		cameraScript.SetCameraLook(transform.position);
	}

	//Loading dependecies
	private void LoadReferences() {
		// If the NetworkManager object is missing, GetComponent on the null result throws, and the
		// player runs offline with ID 0.
		try {
			networkManager = GameObject.Find(Container.NetworkManager.ToString()).GetComponent<NetworkManager>();
		} catch {
			networkEnabled = false;
		}

		// PlayerProperties is read from this object or its children.
		playerProperties = this.transform.GetComponentInChildren<PlayerProperties>();
		gameManager = GameObject.Find(Container.GameManager.ToString());
		cameraScript = GameObject.Find(Container.CameraControl.ToString()).GetComponent<CameraControl>();
		planetSpawner = GameObject.Find (Container.PlanetSpawner.ToString ()).GetComponent<PlanetSpawner> ();
	}

	public byte GetPlayerID() {
		return playerProperties.Id;
	}
}
