/*
 * Shows the victory panel with the winner's name when the GameWinner RPC arrives. While the panel
 * is active, a released left click is hit-tested against the Menu and Exit textures. Both buttons
 * unregister from the master server and disconnect before loading the menu scene or quitting.
 */
using UnityEngine;

public class VictoryScript : MonoBehaviour {
	
	public GUITexture Menu;
	public GUITexture Exit;
	public GUIText Winner;
	public GameObject VictoryMenu;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonUp(0)){
			if(VictoryMenu.activeInHierarchy){
				if( Menu.HitTest(Input.mousePosition) ){
					MenuClick();
				}
				if( Exit.HitTest(Input.mousePosition) ){
					ExitClick();
				}
				
			}
		}
	}

	void MenuClick(){
		MasterServer.UnregisterHost();
		Network.Disconnect();
		Application.LoadLevel(Helper.SceneEnum.Menu.ToString());
	}

	void ExitClick(){
		MasterServer.UnregisterHost();
		Network.Disconnect();
		Application.Quit();
	}

	[RPC]
	public void GameWinner(string playerName) {
		VictoryMenu.SetActive(true);
		Winner.text = playerName;
	}
}
