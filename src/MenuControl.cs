/*
 * Drives the main menu with GUITexture hit tests on mouse release. The integer view selects which
 * panel set is shown, and the ViewControl coroutine started in Awake applies it at the end of each
 * frame, so click handlers only change view. Options and Credits open popup windows that block the
 * main buttons until BackButtonLogic or the popup's own back button closes them. Multiplayer and
 * Tutorial show the loading screen and load their scene half a second later. Escape runs the same
 * back logic as the Back button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuControl : MonoBehaviour {

    //GUI g³owne
    public GUITexture StartButton;
    public GUITexture Options;
    public GUITexture Credits;
    public GUITexture Exit;
    //Pozosta³e
    public GUITexture Multiplayer;
    public GUITexture Singleplayer;
    public GUITexture Tutorial;
    public GUITexture Back;
    //Social
    public GUITexture FB;
    public GUITexture TW;
    public GUITexture Web;
    //Managing GUI
    public GameObject MenuButtons;
    public GameObject StartGameButtons;
    public GameObject SingleplayerOptions;
    //Popups
    public GameObject CreditsWindow;
    public GameObject OptionsWindow;
    //Loadscreen
    public LoadingScript loadingScript;
    /// <summary>
    /// Read by ViewControl; values above 2 or below 0 fall to its default branch, which shows the
    /// same panels as 0.
    /// </summary>
    private int view; //0-MenuButtons , 1-StartGameButtons , 2-SingleplayerOptions

    void Awake()
    {
        // Started in Awake, so the panels match view 0 before the first Update handles a click.
        StartCoroutine(ViewControl());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // While either popup is open, none of the menu or link buttons react.
            if (!OptionsWindow.activeInHierarchy && !CreditsWindow.activeInHierarchy)
            {
                if (MenuButtons.activeInHierarchy)
                {
                    // There is no return after the Start click: view changes take effect only at
                    // end of frame, so StartGameButtons below still shows its old active state
                    // during this click.
                    if (StartButton.HitTest(Input.mousePosition))
                    {
                        StartButtonClick();
                    }
                    if (Options.HitTest(Input.mousePosition))
                    {
                        OptionButtonClick();
                        // Returning keeps the click from also reaching buttons checked later while
                        // the popup opens.
                        return;
                    }
                    if (Credits.HitTest(Input.mousePosition))
                    {
                        CreditsButtonClick();
                        return;
                    }
                    if (Exit.HitTest(Input.mousePosition))
                    {
                        ExitButtonClick();
                    }
                }
                if (StartGameButtons.activeInHierarchy)
                {
                    if (Multiplayer.HitTest(Input.mousePosition))
                    {
                        MultiplayerButtonClick();
                    }
                    if (Tutorial.HitTest(Input.mousePosition))
                    {
                        TutorialButtonClick();
                    }
                    if (Singleplayer.HitTest(Input.mousePosition))
                    {
                        SingleplayerButtonClick();
                    }
                    if (Back.HitTest(Input.mousePosition))
                    {
                        BackButtonLogic();
                    }
                }
                // The link buttons are checked whatever view is shown.
                if (FB.HitTest(Input.mousePosition))
                {
                    FBButtonClick();
                }
                if (TW.HitTest(Input.mousePosition))
                {
                    TWButtonClick();
                }
                if (Web.HitTest(Input.mousePosition))
                {
                    WebButtonClick();
                }
            }
            // A click on the open popup's own texture stops handling here, which also skips the
            // Escape check for this frame.
            if (CreditsWindow.activeInHierarchy && !OptionsWindow.activeInHierarchy)
            {
                if (CreditsWindow.guiTexture.HitTest(Input.mousePosition))
                {
                    return;
                }
            }
            if (OptionsWindow.activeInHierarchy && !CreditsWindow.activeInHierarchy)
            {
                if (OptionsWindow.guiTexture.HitTest(Input.mousePosition))
                {
                    return;
                }
            }

        }
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            BackButtonLogic();
        }
    }

    /// <summary>
    /// Logika do klikania przycisku Start
    /// </summary>
    void StartButtonClick()
    {
        // Toggles between view 0 and 1, depending on whether the start-game panel is currently
        // shown.
        if (StartGameButtons.activeInHierarchy)
        {
            view = 0;
        }
        else
        {
            view = 1;
        }
    }

    /// <summary>
    /// Logika do klikania przycisku Opcje
    /// </summary>
    void OptionButtonClick()
    {
        OptionsWindow.SetActive(true);
        // Sets every Button-tagged animation to its other state once the popup is open;
        // BackButtonScript toggles them again when closing.
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        foreach (GameObject item in buttons)
        {
            item.GetComponent<GUITextureAnim>().ChangeState();
        }
    }

    /// <summary>
    /// Logika do klikania przycisku Credits
    /// </summary>
    void CreditsButtonClick()
    {
        CreditsWindow.SetActive(true);
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        foreach (GameObject item in buttons)
        {
            item.GetComponent<GUITextureAnim>().ChangeState();
        }
    }

    /// <summary>
    /// Logika do klikania przycisku Exit
    /// </summary>
    void ExitButtonClick()
    {
        Application.Quit();
    }

    /// <summary>
    /// Logika do klikania przycisku MultiPlayer
    /// </summary>
    void MultiplayerButtonClick()
    {
        loadingScript.ShowLoadingScreen();
        // Invoke finds the method by name, so renaming LoadMultiplayer breaks this call; the
        // half-second delay lets the loading screen appear before the load begins.
        Invoke("LoadMultiplayer", 0.5f);
    }

    /// <summary>
    /// Logika do klikania przycisku Tutorial
    /// </summary>
    void TutorialButtonClick()
    {
        loadingScript.ShowLoadingScreen();
        Invoke("LoadTutorial", 0.5f);
    }

    /// <summary>
    /// Logika do klikania przycisku Singleplayer
    /// </summary>
    void SingleplayerButtonClick()
    {
        // Toggles between view 1 and 2; view 2 hides the main buttons and shows the singleplayer
        // options.
        if (SingleplayerOptions.activeInHierarchy)
        {
            view = 1;
        }
        else
        {
            view = 2;
        }
    }

    /// <summary>
    /// Logika do klikania przycisku FB
    /// </summary>
    void FBButtonClick()
    {
        // Opens an external social page in the system browser.
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    /// <summary>
    /// Logika do klikania przycisku TW
    /// </summary>
    void TWButtonClick()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }

    /// <summary>
    /// Logika do klikania przycisku Web
    /// </summary>
    void WebButtonClick()
    {
        Application.OpenURL("http://studio.example/");
    }

    void LoadMultiplayer()
    {
        // The scene name is the enum member's name, so the scene in the build must be named
        // exactly so.
        Application.LoadLevel(Helper.SceneEnum.MultiPlayer.ToString());
    }

    void LoadTutorial()
    {
        Application.LoadLevel(Helper.SceneEnum.Tutorial.ToString());
    }

    void BackButtonLogic()
    {
        // Open popups close first; only with none open does the view step back, and from view 0
        // the application quits.
        if (OptionsWindow.activeInHierarchy || CreditsWindow.activeInHierarchy)
        {
            OptionsWindow.SetActive(false);
            CreditsWindow.SetActive(false);
        }
        else
        {
            switch (view)
            {
                case 0: ExitButtonClick(); break;
                case 1: view--; break;
                case 2: view--; break;
                default: view = 0; break;
            }
        }
    }

    /// <summary>
    /// Kontrola wyœwietlania i chowania GUI
    /// </summary>
    /// <returns></returns>
    IEnumerator ViewControl()
    {
        // -1 never equals a valid view, so the first pass always applies the panels.
        int shownView = -1;
        while (true)
        {
            // Panels are only touched when view differs from what was last applied.
            if (shownView != view)
            {
                shownView = view;
                switch (view)
                {
                    case 0:
                        MenuButtons.SetActive(true);
                        StartGameButtons.SetActive(false);
                        SingleplayerOptions.SetActive(false);
                        break;
                    case 1:
                        MenuButtons.SetActive(true);
                        StartGameButtons.SetActive(true);
                        SingleplayerOptions.SetActive(false);
                        break;
                    case 2:
                        MenuButtons.SetActive(false);
                        StartGameButtons.SetActive(true);
                        SingleplayerOptions.SetActive(true);
                        break;
                    default:
                        MenuButtons.SetActive(true);
                        StartGameButtons.SetActive(false);
                        SingleplayerOptions.SetActive(false);
                        break;
                }
            }
            // Waits one frame; the loop runs for the lifetime of this component.
            yield return new WaitForEndOfFrame();
        }
    }
}
