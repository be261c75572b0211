/*
 * Hosts or joins a match over Unity's legacy networking and drives the start sequence. On the
 * host, StartServer opens the server and registers it with the master server, and
 * WaitingForPlayers then checks every frame until playersList holds numOfPlayers entries. At that
 * point it generates the level, starts the periodic planet sync and runs StartingGame.
 * StartingGame waits until every device has called DeviceReady, then moves all peers through view,
 * camera and state changes by RPC. Clients find hosts through RefreshHostList and hostList,
 * connect with JoinServer and spawn their player object once connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetworkManager : MonoBehaviour {
	
	private const string typeName = "DiffuseNebula";    
	public string gameName = "DiffuseNebula Server";

	private bool isRefreshingHostList = false;

	public List<GameObject> playersList = new List<GameObject>();
	/// <summary>
	/// Entries keep join order with the host added first. OnPlayerDisconnected passes an entry's
	/// index to UserLeaveGame as the owner ID, and entries are never removed, so the indices stay
	/// stable.
	/// </summary>
	public List<NetworkPlayer> playerNetworkList = new List<NetworkPlayer>();
	public HostData[] hostList;
    
    public float SyncTime = 1.0f;
	public GameObject playerPrefab;

	/// <summary>
	/// Makes SyncCamera aim the camera only once per connection; OnConnectedToServer resets it.
	/// </summary>
	private bool camPosSynced = false;
	private bool firstRun = true;	
	public int numOfPlayers = 2;	

	StateMenager state;
	GameManager gameManager;
	CameraControl cameraControl;
	PlanetSpawner planetSpawner;
	ServerOptionsGUI serverOptionsGUI;	
	public LoadingScript loadingScript;
	/// <summary>
	/// Counted only on the host by DeviceReady; StartingGame waits until it equals numOfPlayers.
	/// </summary>
	int readyPlayers;

	void Awake(){		
		state = GameObject.Find(Helper.Container.StateManager.ToString()).GetComponent<StateMenager>();
		gameManager = GameObject.Find(Helper.Container.GameManager.ToString()).GetComponent<GameManager>();
		planetSpawner = GameObject.Find(Helper.Container.PlanetSpawner.ToString()).GetComponent<PlanetSpawner>();
		cameraControl = GameObject.Find(Helper.Container.CameraControl.ToString()).GetComponent<CameraControl>();
		serverOptionsGUI = GameObject.Find(Helper.Container.ServerOption.ToString()).GetComponent<ServerOptionsGUI>();
	}

	void OnGUI(){
	}
	
	#region SERVER GAME SETUP
	public void StartServer()
	{
        try
        {
            bool useNat = !Network.HavePublicAddress();
            // The connection limit leaves out the host itself, so two players allow one incoming
            // connection. NAT punchthrough is used only when there is no public address.
            Network.InitializeServer(numOfPlayers - 1, 25000, useNat);
            MasterServer.RegisterHost(typeName, gameName);		
            StartCoroutine(WaitingForPlayers());
            loadingScript.ShowLoadingScreen();

            serverOptionsGUI.ShowPlayersImagesWindow();
        }
        catch(Exception ex){
            Debug.Log("On StartServer\n" + ex);
            Application.LoadLevel(Application.loadedLevel);
        }
	}
	
	void OnServerInitialized()
	{
		SpawnPlayer();
		playerNetworkList.Add(Network.player);
	}	

	void OnApplicationQuit() 
	{
		if(Network.isServer) {
			DisconnectUsers();
		}
		
		if(Network.isClient) {
			// The host handles this in UserLeaveGame, which passes this client's player ID to the
			// game manager's RemoveOwner.
			networkView.RPC("UserLeaveGame", RPCMode.Server, (int) cameraControl.myPlayer.GetPlayerID());		
		}
	}
	
	void OnDisconnectedFromServer(NetworkDisconnection info) 
	{
		
		if(Network.isServer) {
			Debug.Log("Local server connection disconnected");
		} else {
			if(info == NetworkDisconnection.LostConnection) {
				Debug.Log("Lost connection to the server");
			} else {
				Debug.Log("Successfully diconnected from the server");
			}
		}
		
		// A disconnect after the game has ended keeps the current scene; any other disconnect
		// resets this peer by reloading it.
		if(state.GameState != StateMenager.States.EndOfGame){
			ReloadScene();
		}
	}
	
	void OnPlayerConnected(NetworkPlayer player)
	{
		Debug.Log("Player connect from: " + player.ipAddress + ":" + player.port);
		playerNetworkList.Add(player);
	}
	
	void OnPlayerDisconnected(NetworkPlayer player) 
	{
		Debug.Log("Clean up after player " + player);

		for(int i = 0; i < playerNetworkList.Count; i++) {
			if(playerNetworkList[i] == player) {
				UserLeaveGame(i);
			}
		}			
		
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
	}	
	
	void Update()
	{
		// After RefreshHostList has run once, the host list is polled every frame from then on.
		if(isRefreshingHostList){
			hostList = MasterServer.PollHostList();
		}
	}
	
	public void RefreshHostList()
	{		
		isRefreshingHostList = true;
		MasterServer.ClearHostList();
		MasterServer.RequestHostList(typeName);
	}

	void DisconnectUsers(){
		// Clients are told to reload before their connections close, unless the game is already
		// over.
		if(state.GameState != StateMenager.States.EndOfGame){
			networkView.RPC("ReloadScene", RPCMode.All);
		}


		for(int i = 0; i < Network.connections.Length; i++) {
			Network.CloseConnection(Network.connections[i], true);
		}
		MasterServer.UnregisterHost();
		Network.Disconnect();
	}

	[RPC]
	void UserLeaveGame(int userID){
		gameManager.RemoveOwner(userID);
	}

	[RPC]
	public void ReloadScene(){

		Application.LoadLevel(Application.loadedLevel);
	}
	
	#endregion
	
	#region CLIENT GAME SETUP
	public void JoinServer(HostData hostData)
	{
		Network.Connect(hostData);		
	}
	
	void OnConnectedToServer()
	{		
		SpawnPlayer();
		camPosSynced = false;
		firstRun = true;

		loadingScript.ShowLoadingScreen();

		serverOptionsGUI.ShowPlayersImagesWindow();

		serverOptionsGUI.GetServerInformation();
	}
	
	void SpawnPlayer()
	{			
		Network.Instantiate(playerPrefab,Vector3.zero , Quaternion.identity, 0);	
	}
	#endregion
	
	#region LOGIC SECTION
	
	[RPC]
	void SyncWithServer(){		
		if(Network.isServer){
			// These are parallel arrays in planetsOnScene order, so index i refers to the same
			// planet on every peer.
			int[] planetsUnits = new int[planetSpawner.planetsOnScene.Count];
			byte[] planetsOwners = new byte[planetSpawner.planetsOnScene.Count];
			
			for(int i = 0; i < planetSpawner.planetsOnScene.Count; i++){
				PlanetProperties pp = planetSpawner.planetsOnScene[i].GetComponent<PlanetProperties>();
				planetsUnits[i] = pp.unitsCount;
				planetsOwners[i] = pp.ownerID;
			}
			
			string s = Parser.packUnitsNOwners(planetsUnits, planetsOwners);
				
			// A failed send is only logged, so the sync loop keeps running.
			try{
				planetSpawner.networkView.RPC("PlanetSync", RPCMode.All, s);
			}catch(System.Exception ex){
				Debug.Log("Problem przy wysyłaniu PlanetSync\n" + ex);
			}
		}
	}
	
	public void SynchroUsers()
	{
	}
	
	public void SetGame(){
		if(Network.isServer){
			// Index -1 stands for the host and is handled locally, while each client gets its
			// index in Network.connections. Example: the host gets "-1" and looks up Player_0 and
			// Planet00, and the first client gets "0" and looks up Player_1 and Planet10.
			for(int i = -1; i < Network.connections.Length; i++) {
				if(i == -1){
					CameraPlayerSync(i.ToString());
				}
				else{
					networkView.RPC("CameraPlayerSync", Network.connections[i], i + string.Empty);
				}
			}
		}
	}
	
	[RPC]
	void CameraPlayerSync(string count){
		StartCoroutine(SyncCamera(count));
	}
	
	IEnumerator SyncCourtine(){
		while(Network.isServer){
			
			yield return new WaitForSeconds(this.SyncTime);
			
			SyncWithServer();
			
		}
	}
	
	IEnumerator SyncCamera(string count){	
		int intCount = 0;
		// If parsing fails, intCount stays 0.
		int.TryParse(count, out intCount);
		GameObject player = GameObject.Find("Player_" + (intCount + 1));
		cameraControl.SetPlayer(player);
		
		yield return new WaitForSeconds(3.0f);
		
		if(!camPosSynced){
			camPosSynced = true;
			// The name joins the number and a trailing 0 as text, so count "1" gives "Planet20".
			cameraControl.SetCameraLook( GameObject.Find("Planet" + (intCount + 1) + 0).transform.position);
		}		
	}
	
	IEnumerator WaitingForPlayers(){
		state.networkView.RPC("ChangeState", RPCMode.All, (int) StateMenager.States.WaitingForPlayers);
		
		// Runs until the state leaves WaitingForPlayers, which the ChangeState RPC below sets, or
		// until this peer stops being the host.
		while(state.GameState == StateMenager.States.WaitingForPlayers && Network.isServer){			
			if(playersList.Count == numOfPlayers){
				planetSpawner.GenerateLevelValues(numOfPlayers);

				StartCoroutine(SyncCourtine());

				state.networkView.RPC("ChangeState", RPCMode.All, (int) StateMenager.States.StartingGame);

								
				StartCoroutine(StartingGame());				
			}
			
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator StartingGame(){
		Network.maxConnections = -1;

		loadingScript.networkView.RPC("ShowLoadingScreen", RPCMode.All);
		
		gameManager.SetNumOfPlayers(numOfPlayers);
		
		GameObject[] planets = new GameObject[planetSpawner.planetsOnScene.Count];
		planetSpawner.planetsOnScene.CopyTo(planets);
		gameManager.SetPlanets(planets);

		bool allConnected = false;

        while (!allConnected)
        {
            if (numOfPlayers == readyPlayers)
            {
                allConnected = true;
            }

            yield return new WaitForSeconds(1.0f);
			
			serverOptionsGUI.GetServerInformation();
        }

		loadingScript.networkView.RPC("HideLoadingScreen", RPCMode.All);

		serverOptionsGUI.networkView.RPC("ChangeView", RPCMode.All, (int) ServerOptionsGUI.Views.GameStatus);

		SetGame();		

		serverOptionsGUI.networkView.RPC("SetPlayer", RPCMode.All);		

		// This is the same 3 seconds that SyncCamera waits before aiming, and it passes before
		// checking, control and the game GUI are turned on.
		yield return new WaitForSeconds(3.0f);

		gameManager.StartChecking();

		state.networkView.RPC("ChangeState", RPCMode.All, (int) StateMenager.States.PlayingGame);
		gameManager.networkView.RPC("StartCheckingGameStatus", RPCMode.All);

		cameraControl.networkView.RPC("TurnOnControl", RPCMode.All);
		gameManager.networkView.RPC("TurnOnGUI", RPCMode.All);
		serverOptionsGUI.networkView.RPC("TurnOffGUI", RPCMode.All);
		
		// Removes the match from the master server's list once play starts.
		MasterServer.UnregisterHost();
	}

	[RPC]
	public void DeviceReady()
	{
        // Only the host counts; a call on a client changes nothing.
        if (Network.isServer)
        {
            readyPlayers++;
        }
	}
	#endregion
}
