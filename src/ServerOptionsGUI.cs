/*
 * Draws the multiplayer lobby with immediate-mode GUI and switches between views held in
 * ViewGroup: 0 main buttons, 1 server creation, 2 server list, 3 waiting for players, 4 player
 * information and 5 in game, where nothing is drawn. Update rescales the layout when the screen
 * width changes and routes Escape to a per-view back action. Server settings are written straight
 * into NetworkManager and PlanetSpawner. Player counts reach clients through a pair of RPCs: any
 * peer asks, only the server answers, and only clients store the answer.
 */
using UnityEngine;

public class ServerOptionsGUI : MonoBehaviour {
	public enum Views { GameStatus = 4 }
	public NetworkManager _networkManager;
	public PlanetSpawner _planetSpawner;
	public PauseScript _pauseScript;
	public CameraControl _cameraControl;
	public GameObject background;

	/// <summary>
	/// Ratio of the screen width to baseWidth; OnGUI scales the GUI matrix by it, so every rect in
	/// this class is in a virtual space baseWidth units wide.
	/// </summary>
	private float scale;
	public int baseWidth = 640;
	/// <summary>
	/// Starts at 0, so the first Update always computes scale and centres the windows.
	/// </summary>
	private int width;

	/// <summary>
	/// While false, OnGUI forces view 5 each frame; ChangeView to any view below 5 sets it back to
	/// true.
	/// </summary>
	private bool showGUI = true;

	public GUISkin serverSkin;

	public Rect MainButtonsWindowRect;
	public Rect ServerOptionWindowRect;
	public Rect ServerListWindowRect;
	public Rect PlayersImagesRect;
	public Rect PlayerInformationRect;
	
	public Texture[] playersImages;

	/// <summary>
	/// Current view, 0 to 5; BackButtonLogic and OnGUI both switch on it, and OnGUI resets unknown
	/// values to 0.
	/// </summary>
	public int ViewGroup;

	public GUIStyle b_createServer;
	public GUIStyle b_startServer;
	public GUIStyle b_serverList;
	public GUIStyle b_serverListElement;
	public GUIStyle b_refreshList;
	public GUIStyle b_left;
	public GUIStyle b_right;
	public GUIStyle b_back;

	public GUIStyle l_label;
	public GUIStyle l_labelInfo;
	public GUIStyle l_textField;
	public GUIStyle l_labelField;
	public GUIStyle l_createServer;
	public GUIStyle l_serverList;

	public GUIStyle s_box;

	/// <summary>
	/// Filled on clients from the chosen host entry when joining and refreshed by
	/// UpdateValuesFromServer; the server computes its own values instead.
	/// </summary>
	private int playerLimit;
	private int playersConnected;

	private int whichServer;

	/// <summary>
	/// Index into playersImages, set by SetPlayer.
	/// </summary>
	private int whichPlayer;

	private Vector2 scrollPosition;

	private void Update ()
	{
		if(Screen.width != width)
		{
			width = Screen.width;
			// For example, 1280 / 640 gives 2; the integer width is cast first so the division
			// keeps its fraction.
			scale = (float)width / baseWidth;
			RecalculateValues();
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			BackButtonLogic();
		}
	}

	private void RecalculateValues ()
	{
		// Centres each window in the virtual space: at 1280x720 and scale 2 the space is 640x360,
		// so a 200x100 window lands at (220, 130) and the scaled matrix draws it centred on
		// screen.
		MainButtonsWindowRect = new Rect((Screen.width * (1/scale) - MainButtonsWindowRect.width) * 0.5f, (Screen.height * (1/scale) - MainButtonsWindowRect.height) * 0.5f, MainButtonsWindowRect.width, MainButtonsWindowRect.height);
		ServerOptionWindowRect = new Rect((Screen.width * (1/scale) - ServerOptionWindowRect.width) * 0.5f, (Screen.height * (1/scale) - ServerOptionWindowRect.height) * 0.5f, ServerOptionWindowRect.width, ServerOptionWindowRect.height);
		ServerListWindowRect = new Rect((Screen.width * (1/scale) - ServerListWindowRect.width) * 0.5f, (Screen.height * (1/scale) - ServerListWindowRect.height) * 0.5f, ServerListWindowRect.width, ServerListWindowRect.height);
		PlayersImagesRect = new Rect((Screen.width * (1/scale) - PlayersImagesRect.width) * 0.5f, (Screen.height * (1/scale) - PlayersImagesRect.height) * 0.5f, PlayersImagesRect.width, PlayersImagesRect.height);
		PlayerInformationRect = new Rect((Screen.width * (1/scale) - PlayerInformationRect.width) * 0.5f, (Screen.height * (1/scale) - PlayerInformationRect.height) * 0.5f, PlayerInformationRect.width, PlayerInformationRect.height);
	}

	private void BackButtonLogic ()
	{
		// Escape is read in Update, so these actions run outside OnGUI; the default case sends an
		// out-of-range view back to 0.
		switch(ViewGroup)
		{
			//Main menu back - return to the menu scene
			case 0:
				Application.LoadLevel(Helper.SceneEnum.Menu.ToString());
				break;
			// create server back to main menu
			case 1:
				ViewGroup = 0;
				break;
			//server list back to main menu
			case 2:
				ViewGroup = 0;
				break;
			//if waiting then cancel the waiting for game(disconnect, load level)
			case 3:
				CancelWaitingForGame();
				break;
			//player information - only log
			case 4:
				Debug.Log("A musisz dziadu poczekaÄ‡!");
				break;
			//if in game then open/close the menu in game
			case 5:
				if(_pauseScript.PauseMenu.activeInHierarchy)
				{	
					_pauseScript.ContinueClick();
				}
				else
				{
					_pauseScript.PauseButtonClick();
				}
				break;
			//unknown view - back to main menu
			default:
				ChangeView(0);
				break;
		}
	}

	[RPC]
	public void TurnOnGUI ()
	{
		ShowMainButtonsWindows();
		showGUI = true;
		background.SetActive(true);
		// Pause controls are switched off while the lobby GUI is up; TurnOffGUI switches them on
		// again.
		_pauseScript.gameObject.SetActive(false);
	}

	[RPC]
	public void TurnOffGUI ()
	{
		// OnGUI sees this on its next call and switches to view 5.
		showGUI = false;
		background.SetActive(false);
		_pauseScript.gameObject.SetActive(true);
	}

	public void GetServerInformation ()
	{
		// Broadcasts to every peer; only the server acts on it in SendValuesFromServer.
		this.networkView.RPC("SendValuesFromServer", RPCMode.All);
	}

	[RPC]
	public void SendValuesFromServer ()
	{
		if(Network.isServer)
		{
			// The connection count leaves out the server itself, so 1 is added: a host with two
			// clients reports 3.
			this.networkView.RPC("UpdateValuesFromServer", RPCMode.All, _networkManager.numOfPlayers, Network.connections.Length + 1);
		}
	}

	[RPC]
	public void UpdateValuesFromServer (int limit, int connected)
	{
		// The server also receives this broadcast but ignores it, since it reads its values
		// directly.
		if(Network.isClient)
		{
			playerLimit = limit;
			playersConnected = connected;
		}
	}

	[RPC]
	public void ChangeView (int view)
	{
		// View 5 is the in-game state and leaves showGUI as it is, so switching to it does not
		// re-enable the lobby GUI.
		if(view < 5)
		{
			showGUI = true;
		}
		ViewGroup = view;
	}

	[RPC]
	public void SetPlayer ()
	{
		// Used as an index into playersImages, so the ID must fall within that array.
		whichPlayer = _cameraControl.myPlayer.GetPlayerID();
	}

	public void ShowMainButtonsWindows ()
	{
		ChangeView(0);
	}
	
	public void ShowServerOptionsWindow ()
	{
		ChangeView(1);
	}

	public void ShowServerListWindow ()
	{
		ChangeView(2);
	}

	public void ShowPlayersImagesWindow ()
	{
		ChangeView(3);
	}

	public void ShowPlayerInformationWindow ()
	{
		ChangeView(4);
	}

	private void OnGUI ()
	{
		// Scales all following GUI coordinates by scale, keeping the layout authored for
		// baseWidth.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1));
		GUI.skin = serverSkin;

		switch(ViewGroup)
		{
			case 0:
				MainButtonsWindows();
				break;
			case 1:
				ServerOptionsWindow();
				break;
			case 2:
				ServerListWindow();
				break;
			case 3:
				PlayersImages();
				break;
			case 4:
				PlayerInformationWindow();
				break;
			case 5:
				//in game - do nothing
				break;
			default:
				ChangeView(0);
				break;
		}

		// Checked after drawing, so the current frame still shows the old view and nothing is
		// drawn from the next call on.
		if(!showGUI)
		{ 
			ChangeView(5);
		}
	}

	private void MainButtonsWindows ()
	{
		// Back button in the top-right corner of the virtual space: its x is the virtual width
		// minus its own width, which is half that of the main window.
		if(GUI.Button(new Rect(Screen.width * (1/scale) - MainButtonsWindowRect.width * 0.5f, 0, MainButtonsWindowRect.width * 0.5f, MainButtonsWindowRect.height * 0.45f), string.Empty, b_back))
		{
			Application.LoadLevel(Helper.SceneEnum.Menu.ToString());
		}
		GUI.BeginGroup(MainButtonsWindowRect);
		if(GUI.Button(new Rect(0, 0, MainButtonsWindowRect.width, MainButtonsWindowRect.height * 0.45f), string.Empty, b_createServer))
		{
			ChangeView(1);
		}
		if(GUI.Button(new Rect(0, MainButtonsWindowRect.height * 0.5f, MainButtonsWindowRect.width, MainButtonsWindowRect.height * 0.45f), string.Empty, b_serverList))
		{
			ChangeView(2);
			// Asks NetworkManager to refresh hostList, which view 2 reads.
			_networkManager.RefreshHostList();
		}
		GUI.EndGroup();
	}

	private void ServerOptionsWindow ()
	{
		GUI.BeginGroup(ServerOptionWindowRect);
		GUI.Box(new Rect(0, 0, ServerOptionWindowRect.width, ServerOptionWindowRect.height), string.Empty, s_box);
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.3f, 0, ServerOptionWindowRect.width * 0.4f, ServerOptionWindowRect.height * 0.15f), string.Empty, l_createServer);
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.height * 0.2f,  ServerOptionWindowRect.width * 0.4f, ServerOptionWindowRect.width * 0.1f), "Server name:", l_label);
		// The server name is typed straight into NetworkManager, and the text field caps it at 20
		// characters.
		_networkManager.gameName = GUI.TextField(new Rect(ServerOptionWindowRect.width * 0.5f, ServerOptionWindowRect.height * 0.2f,  ServerOptionWindowRect.width * 0.45f, ServerOptionWindowRect.width * 0.1f), _networkManager.gameName, 20, l_textField);
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.height * 0.35f,  ServerOptionWindowRect.width * 0.4f, ServerOptionWindowRect.width * 0.1f), "Players:", l_label);
		if(GUI.Button(new Rect(ServerOptionWindowRect.width * 0.6f, ServerOptionWindowRect.height * 0.35f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), string.Empty, b_left))
		{
			// The player count buttons keep numOfPlayers between 1 and 4; the planet rows below
			// clamp to 1..4, and additional planets to 0..4.
			if(_networkManager.numOfPlayers > 1)
			{
				_networkManager.numOfPlayers--;
			}
		}
		if(GUI.Button(new Rect(ServerOptionWindowRect.width * 0.8f, ServerOptionWindowRect.height * 0.35f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), string.Empty, b_right))
		{
			if(_networkManager.numOfPlayers < 4)
			{
				_networkManager.numOfPlayers++;
			}
		}
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.7f, ServerOptionWindowRect.height * 0.35f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), _networkManager.numOfPlayers.ToString(), l_labelField);
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.height * 0.5f,  ServerOptionWindowRect.width * 0.4f, ServerOptionWindowRect.width * 0.1f), "Planets:", l_label);
		if(GUI.Button(new Rect(ServerOptionWindowRect.width * 0.6f, ServerOptionWindowRect.height * 0.5f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), string.Empty, b_left))
		{
			if(_planetSpawner.planetsForPlayers > 1)
			{
				_planetSpawner.planetsForPlayers--;
			}
		}
		if(GUI.Button(new Rect(ServerOptionWindowRect.width * 0.8f, ServerOptionWindowRect.height * 0.5f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), string.Empty, b_right))
		{
			if(_planetSpawner.planetsForPlayers < 4)
			{
				_planetSpawner.planetsForPlayers++;
			}
		}
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.7f, ServerOptionWindowRect.height * 0.5f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), _planetSpawner.planetsForPlayers.ToString(), l_labelField);
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.height * 0.65f,  ServerOptionWindowRect.width * 0.4f, ServerOptionWindowRect.width * 0.1f), "Additional planets:", l_label);
		if(GUI.Button(new Rect(ServerOptionWindowRect.width * 0.6f, ServerOptionWindowRect.height * 0.65f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), string.Empty, b_left))
		{
			if(_planetSpawner.otherPlanets > 0)
			{
				_planetSpawner.otherPlanets--;
			}
		}
		if(GUI.Button(new Rect(ServerOptionWindowRect.width * 0.8f, ServerOptionWindowRect.height * 0.65f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), string.Empty, b_right))
		{
			if(_planetSpawner.otherPlanets < 4)
			{
				_planetSpawner.otherPlanets++;
			}
		}
		GUI.Label(new Rect(ServerOptionWindowRect.width * 0.7f, ServerOptionWindowRect.height * 0.65f, ServerOptionWindowRect.width * 0.1f, ServerOptionWindowRect.width * 0.1f), _planetSpawner.otherPlanets.ToString(), l_labelField);
		if(GUI.Button(new Rect(ServerOptionWindowRect.width * 0.3f, ServerOptionWindowRect.height * 0.85f, ServerOptionWindowRect.width * 0.7f, ServerOptionWindowRect.height * 0.15f), string.Empty, b_startServer))
		{
			// Moves to the waiting view right after StartServer is called.
			_networkManager.StartServer();
			ChangeView(3);
		}
		if(GUI.Button(new Rect(0, ServerOptionWindowRect.height * 0.85f, ServerOptionWindowRect.width * 0.3f, ServerOptionWindowRect.height * 0.15f), string.Empty, b_back))
		{
			ChangeView(0);
		}
		GUI.EndGroup();
	}

	private void ServerListWindow ()
	{
		GUI.BeginGroup(ServerListWindowRect);
		GUI.Box(new Rect(0, 0, ServerListWindowRect.width, ServerListWindowRect.height), string.Empty, s_box);
		GUI.Label(new Rect(ServerListWindowRect.width * 0.3f, 0, ServerListWindowRect.width * 0.4f, ServerListWindowRect.height * 0.15f), string.Empty, l_serverList);
		// A null host list counts as empty, so the scroll view has zero height and no buttons.
		int servers = _networkManager.hostList == null ? 0 : _networkManager.hostList.Length;
		Rect position = new Rect(ServerListWindowRect.width * 0.1f, ServerListWindowRect.height * 0.2f, ServerListWindowRect.width * 0.8f, ServerListWindowRect.height * 0.6f);
		// Content height grows by 10% of the window per host, matching each row's height, so the
		// scroll bar appears once hosts exceed the 60%-high viewport, that is, more than six.
		Rect view = new Rect(0, 0, ServerListWindowRect.width * 0.7f, servers * ServerListWindowRect.height * 0.1f);
		scrollPosition = GUI.BeginScrollView(position, scrollPosition, view);
		for(int i=0; i < servers; i++)
		{
			if(GUI.Button(new Rect(0, ServerListWindowRect.height * 0.1f * i, ServerListWindowRect.width * 0.75f, ServerListWindowRect.height * 0.1f), _networkManager.hostList[i].gameName + " - " + _networkManager.hostList[i].connectedPlayers + "/" + _networkManager.hostList[i].playerLimit, b_serverListElement))
			{
				_networkManager.JoinServer(_networkManager.hostList[i]);
				// The limit and connected count are copied from the host entry so the waiting view
				// can show counts on this client until UpdateValuesFromServer replaces them.
				playerLimit = _networkManager.hostList[i].playerLimit;
				playersConnected = _networkManager.hostList[i].connectedPlayers;
				whichServer = i;
			}
		}
		GUI.EndScrollView();
		if(GUI.Button(new Rect(ServerListWindowRect.width * 0.55f, ServerListWindowRect.height * 0.85f,  ServerListWindowRect.width * 0.45f, ServerListWindowRect.height * 0.15f), string.Empty, b_refreshList))
		{
			_networkManager.RefreshHostList();
		}
		if(GUI.Button(new Rect(0, ServerListWindowRect.height * 0.85f,  ServerListWindowRect.width * 0.3f, ServerListWindowRect.height * 0.15f), string.Empty, b_back))
		{
			ChangeView(0);
		}
		GUI.EndGroup();
	}

	private void PlayersImages ()
	{
		GUI.BeginGroup(PlayersImagesRect);
		GUI.Box(new Rect(0, 0, PlayersImagesRect.width, PlayersImagesRect.height), "Waiting...");
		if(Network.isServer)
		{
			// The server reads its own limit and live connection count; clients use the stored
			// copies.
			ShowPlayersImages(_networkManager.numOfPlayers, Network.connections.Length + 1);
		}
		else
		{
			ShowPlayersImages(playerLimit, playersConnected);
		}
		GUI.EndGroup();
		if(GUI.Button(new Rect(Screen.width * (1/scale) - MainButtonsWindowRect.width * 0.5f, 0, MainButtonsWindowRect.width * 0.5f, MainButtonsWindowRect.height * 0.45f), string.Empty, b_back))
		{
			CancelWaitingForGame();
		}
	}

	private void ShowPlayersImages (int nPlayers, int cPlayers)
	{
		// Centres nPlayers slots, each a quarter of the width: with width 400 and 3 players,
		// startX is 200 - 150 = 50 and the slots start at 50, 150 and 250.
		float startX = (PlayersImagesRect.width * 0.5f) - (nPlayers * PlayersImagesRect.width * 0.125f);
		for(int i=0; i < nPlayers; i++)
		{
			// playersImages must hold at least nPlayers textures, and numOfPlayers can reach 4.
			GUI.Label(new Rect(startX + (PlayersImagesRect.width * 0.25f * i), PlayersImagesRect.height * 0.1f, PlayersImagesRect.width * 0.25f, PlayersImagesRect.width * 0.25f), playersImages[i]);
			string isConnected;
			// The first cPlayers slots are shown as connected, so the labels reflect a count, not
			// which players joined.
			if(i < cPlayers)
			{
				isConnected = "Connected!";
			}
			else
			{
				isConnected = "Not connected..";
			}
			GUI.Label(new Rect(startX + (PlayersImagesRect.width * 0.25f * i), PlayersImagesRect.height * 0.8f, PlayersImagesRect.width * 0.25f, PlayersImagesRect.height * 0.1f), isConnected, l_labelInfo);
		}
	}

	private void CancelWaitingForGame ()
	{
		// Read before disconnecting, since the server role ends with the connection and a check
		// afterwards would not reflect it.
		bool wasServer = Network.isServer;
		Network.Disconnect();
		if(wasServer)
		{
			MasterServer.UnregisterHost();
		}
		Application.LoadLevel(Application.loadedLevel);
	}

	private void PlayerInformationWindow ()
	{
		GUI.BeginGroup(PlayerInformationRect);
		GUI.Box(new Rect(0, 0, PlayerInformationRect.width, PlayerInformationRect.height), string.Empty);
		GUI.Label(new Rect(0, 0, PlayerInformationRect.width, PlayerInformationRect.height * 0.3f), "You are playing as...", l_label);
		// The player's picture comes from playersImages at whichPlayer, set through the SetPlayer
		// RPC.
		GUI.Label(new Rect(PlayerInformationRect.width * 0.3f, PlayerInformationRect.height * 0.3f, PlayerInformationRect.width * 0.4f, PlayerInformationRect.width * 0.4f), playersImages[whichPlayer], l_label);
		GUI.EndGroup();
	}

}
