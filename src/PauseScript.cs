/*
 * Drives the in-game pause button and pause menu with mouse hit tests on GUITextures. Clicks are
 * ignored while the tutorial manager shows its GUI, and an open pause menu is closed then. The
 * Menu, Leave and Exit choices each unregister from the master server and disconnect before
 * leaving the scene or quitting.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour {
	public GUITexture PauseButton;
	public GUITexture Continue;
	public GUITexture Menu;
	public GUITexture Leave;
	public GUITexture Exit;
	
	public GameObject PauseMenu;
	
	public TutorialManager tum;
	// Use this for initialization
	void Start () {
	}
	
	void Update () {	
		if(tum != null && tum.showGUI && PauseMenu.activeInHierarchy)
		{
			ContinueClick();
		}

		// Acts on mouse release; with no tutorial manager assigned, input is always handled.
		if(Input.GetMouseButtonUp(0))
		{
			if(tum != null)
			{
				if(!tum.showGUI)
				{
					InputLogic();
				}
			}
			else
			{
				InputLogic();
			}
		}
	}

	[RPC]
	public void ShowButton ()
	{	
		PauseButton.gameObject.SetActive(true);
		PauseMenu.SetActive(false);
	}

	[RPC]
	public void HideButton ()
	{
		PauseButton.gameObject.SetActive(false);
		PauseMenu.SetActive(false);
	}

	private void InputLogic ()
	{
		// The menu and the pause button alternate: PauseButtonClick and ContinueClick each show
		// one and hide the other.
		if(PauseMenu.activeInHierarchy)
		{
			if(Continue.HitTest(Input.mousePosition))
			{
				ContinueClick();
			}

			if(Menu.HitTest(Input.mousePosition))
			{
				MenuClick();
			}

			if(Leave.HitTest(Input.mousePosition))
			{
				LeaveClick();
			}

			if(Exit.HitTest(Input.mousePosition))
			{
				ExitClick();
			}
		}
		else
		{
			if(PauseButton.HitTest(Input.mousePosition))
			{
				PauseButtonClick();
			}
		}
	}
	
	public void PauseButtonClick ()
	{
		PauseButton.gameObject.SetActive(false);
		PauseMenu.SetActive(true);
	}

	public void ContinueClick ()
    {
    	PauseMenu.SetActive(false);
    	PauseButton.gameObject.SetActive(true);
    }

    private void MenuClick ()
    {
    	MasterServer.UnregisterHost();
    	Network.Disconnect();
    	Application.LoadLevel(Helper.SceneEnum.Menu.ToString());
    }
    private void LeaveClick ()
    {
        MasterServer.UnregisterHost();
        Network.Disconnect();
    	// Reloading the current level restarts this scene after disconnecting.
    	Application.LoadLevel(Application.loadedLevel);
    }

    private void ExitClick ()
    {
       	MasterServer.UnregisterHost();
       	Network.Disconnect();
    	Application.Quit();
    }
}
