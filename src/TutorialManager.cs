/*
 * Runs a scripted tutorial of eleven text windows indexed by nView. Pressing the window's button
 * or the back key hides the window and sets nextTask. TutorialControler then checks every frame
 * whether the current step's goal has been met; on success it locks the camera, shows the next
 * window and advances nView. Camera abilities are unlocked in levels for each step, and extra
 * planets are revealed as goals are reached. After the last goal, the final window sends the
 * player back to the menu.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour {

	public bool showGUI = true;	

	public int baseWidth = 640;

	public int nView;

	int nTask;

	/// <summary>
	/// GUI scale against the 640-pixel-wide layout, set in Update whenever the screen width
	/// changes.
	/// </summary>
	float scale;	

	int width;

	public PauseScript _pauseScript;
	CameraControl _camControl;
	StateMenager _stateManager;
	Player _player;		

    public string s_Welcome;
    public string s_Task;
    public string s_Swipe;
    public string s_Pinch;
    public string s_Select1;
    public string s_Select2;
    public string s_Conquer1;
    public string s_Conquer2;
    public string s_Unselect;
    public string s_ConquerPlayer;
    public string s_Complete;
    
    

	public Rect WindowRect;

	public bool nextTask;

	public GUISkin tutorialSkin;

	void Awake(){
		LoadReferences();
		HidePlanets();	
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(TutorialControler());
		LockCameraControl();
	}
	
	// Update is called once per frame
	void Update () {
		if(Screen.width != width)
		{
			width = Screen.width;
			// Example: a 1280-pixel-wide screen gives scale 2, so GUI coordinates span 640 units
			// across.
			scale = (float)width / baseWidth;
			RecalculateValues();
		}

		if(Input.GetKeyUp(KeyCode.Escape)){
			BackButtonLogic();
		}		
	}

	void LoadReferences(){
		_camControl = GameObject.Find(Helper.Container.CameraControl.ToString()).GetComponent<CameraControl>();
		_stateManager =	GameObject.Find(Helper.Container.StateManager.ToString()).GetComponent<StateMenager>();
		_player = GameObject.Find("Player_0").GetComponent<Player>();
	}

	public GameObject[] planets;
	void SetPlanetsColors(){
		for(int i = 0; i < planets.Length; i++){			
			planets[i].GetComponent<PlanetIcon>().ChangeIcon();
		}
	}

	#region RECALCULATING VALUES
	void RecalculateValues()
	{		
		// Centres the window in the scaled GUI space. Example: a 1280×720 screen at scale 2 is
		// 640×360 units, so a 300×200 window sits at 170, 80.
		WindowRect = new Rect(
		(Screen.width/scale - WindowRect.width) * 0.5f, 
			(Screen.height/scale - WindowRect.height) * 0.5f, 
			WindowRect.width, 
			WindowRect.height);		
	}
	#endregion

	void BackButtonLogic()
	{
		// While a window is shown, the back key acts as its button; otherwise it opens or closes
		// the pause menu.
		if(showGUI){
			if(nView < 10){
				showGUI = false;
				nextTask = true;
			}else{
				Application.LoadLevel(Helper.SceneEnum.Menu.ToString());
			}
		}else{
			if(_pauseScript.PauseMenu.activeInHierarchy){
				_pauseScript.ContinueClick();
			}else{
				_pauseScript.PauseButtonClick();
			}
 		}		
	}

	void LockCameraControl(){
		_camControl.canSwipe = false;
		_camControl.canPinch = false;
		_camControl.canSelect = false;
		_camControl.canSend = false;		
	}

	void UnlockCameraControl(){
		UnlockCameraOptions(3);		
	}

	void UnlockCameraOptions(int opt){
		// Locks everything first, so a lower level also takes abilities back. The levels are
		// cumulative: 0 allows swipe, 1 adds pinch, 2 adds select and 3 adds send.
		LockCameraControl();

		if(opt >= 3){
			_camControl.canSend = true;
		}

		if(opt >= 2){
			_camControl.canSelect = true;	
		}

		if(opt >= 1){
			_camControl.canPinch = true;		
		}

		if(opt >= 0){
			_camControl.canSwipe = true;		
		}
	}

	void HidePlanets(){
		// Starts at 1, so the first planet always stays active.
		for(int i = 1; i < planets.Length; i ++){
			planets[i].SetActive(false);			
		}		
	}

	void ShowPlanets(int n){
		// Activates planets 1 to n; an n below 1 activates none.
		for(int i = 1; i < planets.Length && i <= n; i ++){
			planets[i].SetActive(true);			
		}	
	}

	void OnGUI()
	{		
    	// Scales all GUI drawing, so the positions below are in 640-wide layout units.
    	GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (scale, scale, 1));
    	GUI.skin = tutorialSkin;
		if(showGUI){

            string showText = s_Welcome;

            switch (nView)
            {
                case 0: showText = s_Welcome; break;
                case 1: showText = s_Task; break;
                case 2: showText = s_Swipe; break;
                case 3: showText = s_Pinch; break;
                case 4: showText = s_Select1; break;
                case 5: showText = s_Conquer1; break;
                case 6: showText = s_Select2; break;
                case 7: showText = s_Unselect; break;
                case 8: showText = s_Conquer2; break;
                case 9: showText = s_ConquerPlayer; break;
                case 10: showText = s_Complete; break;
                default: showText = "Empty :)"; break;
            }

			ShowWindow(showText);
		
		}		
	}

	void ShowWindow(string showingText){
		GUI.BeginGroup(WindowRect);

		// Rects inside the group are relative to WindowRect's corner.
		GUI.Box(
			new Rect(
				0,
				0,
				WindowRect.width,
				WindowRect.height
			),
			"Tutorial");

		GUI.Label(
			new Rect(
				WindowRect.width * 0.1f,
				WindowRect.height * 0.3f,
				WindowRect.width * 0.8f,
				WindowRect.height * 0.5f
			),
			showingText
		);

		string buttonText = "Continue...";
		if(nView > 9){
			buttonText = "Back to Menu";
		}

		if(GUI.Button(
			new Rect(
				WindowRect.width * 0.3f,
				WindowRect.height * 0.7f,
				WindowRect.width * 0.4f,
				WindowRect.height * 0.2f
			),
			buttonText
		)){
			// Steps 0 to 9 hand control back to TutorialControler; the final step leaves for the
			// menu.
			if(nView < 10){
				showGUI = false;
				nextTask = true;
			}else{
				Application.LoadLevel(Helper.SceneEnum.Menu.ToString());
			}		
		}
		GUI.EndGroup();
	}
	

	IEnumerator TutorialControler(){
		bool taskCompleted = false;
		// Lets each step do its one-time setup on its first checked frame; it is reset whenever a
		// step completes.
		bool firstRun = true;

		Quaternion tempRot = Quaternion.identity;
		Vector3 tempPos = Vector3.zero;

		HidePlanets();

		while(nView < 10){
			// Goals are only checked after the player dismisses the step's window.
			if(nextTask){
				switch(nView){
					case 0: 	
						taskCompleted = true;
						break;

					case 1: 
						taskCompleted = true;
						break;

					case 2:
						if(firstRun){
							firstRun = false;
							UnlockCameraOptions(0);
							// Switches the state to PlayingGame when the first camera step begins.
							_stateManager.ChangeState((int) StateMenager.States.PlayingGame);
							tempRot = _camControl.GetNextCameraRotation();
						}

						// Done once the camera's next rotation is more than 80 degrees from where
						// the step began.
						if(	Quaternion.Angle(tempRot, _camControl.GetNextCameraRotation()) > 80){
							taskCompleted = true;
						}
                        break;

					case 3:

						if(firstRun){
							firstRun = false;
							tempPos = _camControl.GetNextCameraPosition();
							UnlockCameraOptions(1);
						}				
						
						// Done once the camera's next position has moved more than 20 units.
						if(Vector3.Distance(tempPos, _camControl.GetNextCameraPosition()) > 20){
							taskCompleted = true;
                        }
                        break;
						
					case 4:											
						if(firstRun){
							firstRun = false;
							UnlockCameraOptions(2);
						}
						
							
						if(_player.selectedPlanet.Count > 0){
							taskCompleted = true;
							// Selecting any planet completes the step and reveals planet 1.
							ShowPlanets(1);				
						}
                        break;

					case 5:
						if(firstRun){
							firstRun = false;
							UnlockCameraOptions(3);
						}

						// Done once the player's planet count exceeds 1.
						if(_player.GetPlayerPlanetsCount() > 1){
							taskCompleted = true;
						}                        
                        break;
						
					case 6:
						if(firstRun){
							firstRun = false;
							UnlockCameraOptions(3);
						}
						
						if(_player.selectedPlanet.Count > 1){
							taskCompleted = true;
						}                        
                        break;

					case 7:
						if(firstRun){
							firstRun = false;
							UnlockCameraOptions(3);
						}
						
						// Clearing the selection completes the step and reveals planet 2.
						if(_player.selectedPlanet.Count == 0){
							taskCompleted = true;
							ShowPlanets(2);
						}
                        break;

					case 8:
						if(firstRun){
							firstRun = false;
							UnlockCameraOptions(3);
						}
						
						if(_player.GetPlayerPlanetsCount() > 2){
							taskCompleted = true;
							ShowPlanets(3);
						}
						
						break;

					case 9:
						if(firstRun){
							firstRun = false;
							UnlockCameraOptions(3);
						}						
						if(_player.GetPlayerPlanetsCount() > 3){
							taskCompleted = true;						
						}					
                        break;

					case 10:					
						if(firstRun){
							firstRun = false;
						}
						taskCompleted = true;
						break;
				}
			}

			// Completing a step locks the controls until the next window is dismissed; the new
			// step's setup then unlocks them again.
			if(taskCompleted){
				LockCameraControl();
				taskCompleted = false;
				nextTask = false;
				showGUI = true;
				firstRun = true;
				nView++;
			}

			yield return null;			
		}
	}
}
