using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts planets per owner, draws those counts and declares a winner when one owner is left.
/// </summary>
public class GameManager : MonoBehaviour
{
    //Obiekty potrzebne do zarz¹dzania rozgrywk¹ i jej uruchamiania
    public VictoryScript victoryScript;     //Victory script - rejestruje zwyciêstwo
    public PauseScript pauseScript;         //Pause script - potrzebowany do RPC do wy³¹czania przycisku pauzy

    //Zmienne do przeliczania aktualnej iloœci planet/graczy
    private int[] numOfPlayerPlanet;        //Ile planet ma dany gracz [0-ile planet ma fioletowy]
    private int emptyPlanets;               //Iloœæ planet niezajêtych
    private int numOfPlayers;               //Iloœæ graczy w grze
    private PlanetProperties[] planets;     //Tablica planet istniej¹cych na grê
    private StateMenager state;             //StateManager
    //GUI do wywietlania stanu gry
    public GUISkin gameStateSkin;       //Skin gry [BIG Tout]
    public bool showGUI = false;        //Czy pokazywaæ GUI
    private float scale;      //Czynnik skalowania
    public float checkT = 2f;               //Czas, po jakim sprawdzamy czy gra siê nie skoñczy³a
    public float checkGameStatusT = .5f;    //Czas, po którym sprawdzamy czy iloœci graczy siê zmieni³y
    private ServerOptionsGUI _serverGUI;    //ServerOptionsGUI - potrzebne do stylu etykiet

    //Zmienne GUI 
    public Rect playerBoxRect;          //GUI dla informacji o graczu - iloœæ posiadanych planet
    public Rect startSpawn;             //GUI dla informacji o graczu [pozycja]
    public Texture[] playersIcons;      //Ikony frakcji

    //Obecna szerokoœæ okna
    private int width;
    /// <summary>
    /// Reference width for GUI scaling.
    /// </summary>
    public int baseWidth = 640;

    void Awake()
    {
        //Inicjalizacja obiektów
        state = GameObject.Find(Helper.Container.StateManager.ToString()).GetComponent<StateMenager>();
        try
        {
            _serverGUI = GameObject.Find(Helper.Container.ServerOption.ToString()).GetComponent<ServerOptionsGUI>();

        }
        catch (System.Exception)
        {
            print("No ServerOption on scene");
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        //Zmiana skalowania, gdy wartoœci siê zmieni³y - g³ównie w menu
        if (Screen.width != width)
        {
            width = Screen.width;                                   //Aktualna szerokoœæ
            // A 1280-pixel-wide screen gives scale 2, doubling a layout drawn for 640.
            scale = (float)width / baseWidth;                //Zmiana 
        }
    }

    void OnGUI()
    {
        // scale stays 0 until the first Update, and the matrix is rebuilt on every OnGUI call.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1f));
        if (showGUI)
        {
            GUI.skin = gameStateSkin;
            GameStateGUI(numOfPlayers);
        }
    }

    /// <summary>
    /// Draws one slot per player plus one for unowned planets. playersIcons[players] is the neutral
    /// icon loaded last. Needs the ServerOption object for the label style.
    /// </summary>
    private void GameStateGUI(int players)
    {
        //Zaczynamy siatkê GUI
        GUI.BeginGroup(new Rect(-20 , -20 , 30 + playerBoxRect.width * (players+2), 40 + playerBoxRect.height));
        GUI.Box(new Rect(0, 0, 30 + playerBoxRect.width * (players + 1), 30 + playerBoxRect.height), string.Empty);
        for (int i = 0; i < players; i++) //Wyœwietlanie informacji o graczach
        {
            GUI.Label(new Rect(20 + startSpawn.x + playerBoxRect.width * i, 20 + startSpawn.y, startSpawn.width * .5f, startSpawn.width * .5f), playersIcons[i]);
            GUI.Label(new Rect(20 + startSpawn.x * 2 + playerBoxRect.width * i + startSpawn.width * .5f, 20 + startSpawn.y, startSpawn.width * .5f, startSpawn.width * .5f), numOfPlayerPlanet[i].ToString(), _serverGUI.l_labelField);
        }
        //DOdatkowe informacji - wyœwietlanie iloœci wolnych planet
        GUI.Label(new Rect(20 + startSpawn.x + playerBoxRect.width * (players), 20 + startSpawn.y, startSpawn.width * .5f, startSpawn.width * .5f), playersIcons[players]);
        GUI.Label(new Rect(20 + startSpawn.x * 2 + playerBoxRect.width * (players) + startSpawn.width * .5f, 20 + startSpawn.y, startSpawn.width * .5f, startSpawn.width * .5f), emptyPlanets.ToString(), _serverGUI.l_labelField);

        GUI.EndGroup();
    }

    private void LoadResources(int num)
    {
        // Player icons frakcja1..frakcjaN fill indices 0..N-1, and the neutral icon takes the last
        // slot.
        playersIcons = new Texture[num + 1]; //Inicjalizacja tablicy
        for (int i = 0; i < playersIcons.Length - 1; i++)
        {
            playersIcons[i] = Resources.Load("Textures/frakcja" + (i + 1)) as Texture; //Wczytywanie ikon graczy
        }
        playersIcons[playersIcons.Length - 1] = Resources.Load("Textures/AWESOME_FACE!!!") as Texture; //Wczytywanie neutralnej ikony
    }

    #region Public methods
    /// <summary>
    /// Sets the planets.
    /// </summary>
    /// <param name="gos">The gos.</param>
    public void SetPlanets(GameObject[] gos)
    {
        planets = new PlanetProperties[gos.Length];
        for (int i = 0; i < planets.Length; i++)
        {
            planets[i] = gos[i].GetComponent<PlanetProperties>();
        }
    }

    /// <summary>
    /// Sets the num of players.
    /// </summary>
    /// <param name="num">The num.</param>
    public void SetNumOfPlayers(int num)
    {
        numOfPlayers = num;
        numOfPlayerPlanet = new int[numOfPlayers];
        LoadResources(numOfPlayers);
    }

    /// <summary>
    /// Sets the num of players.
    /// </summary>
    public void SetNumOfPlayers()
    {
        GameObject[] planetTab = GameObject.FindGameObjectsWithTag(Helper.TagsEnum.Planet.ToString());
        SetPlanets(planetTab);
        List<int> owners = new List<int>();
        owners.Clear();

        for (int i = 0; i < planets.Length; i++)
        {
            // Counts distinct owner IDs. 255 marks an unowned planet and is not a player.
            if (!owners.Contains(planets[i].ownerID))
                if (planets[i].ownerID != 255)
                    owners.Add(planets[i].ownerID);
        }
        numOfPlayers = owners.Count;
        numOfPlayerPlanet = new int[numOfPlayers];
        LoadResources(numOfPlayers);
    }

    /// <summary>
    /// Counts the planets.
    /// </summary>
    public void CountPlanets()
    {
        //Zerowanie tablic
        for (int i = 0; i < numOfPlayerPlanet.Length; i++)
        {
            numOfPlayerPlanet[i] = 0;
        }
        emptyPlanets = 0;

        //Rozdzielanie planet:
        foreach (var item in planets)
        {
            // An ownerID at or above numOfPlayerPlanet.Length throws; it is logged and that planet
            // is counted nowhere.
            if (item.ownerID != 255)
            {
                try
                {
                    numOfPlayerPlanet[item.ownerID]++; // +1 dla gracza
                }
                catch (System.Exception e)
                {
                    Debug.Log("numOfPlayerPlanet[item.ownerID-1]++\nownerID = " + item.ownerID);
                    Debug.Log(e);
                }
            }
            else
            {
                emptyPlanets++; // +1 dla wolnych planet
            }
        }
    }

    /// <summary>
    /// Turns the on GUI.
    /// </summary>
    [RPC]
    public void TurnOnGUI()
    {
        showGUI = true;
    }

    /// <summary>
    /// Turns the off GUI.
    /// </summary>
    [RPC]
    public void TurnOffGUI()
    {
        showGUI = false;
    }

    /// <summary>
    /// Starts the checking game status.
    /// </summary>
    [RPC]
    public void StartCheckingGameStatus()
    {
        //Je¿eli siedzimy w grze, to ustawiamy iloœæ graczy
        if (Network.isClient)
            SetNumOfPlayers();
        StartCoroutine(GameStatusChecker());
    }

    /// <summary>
    /// Removes the owner.
    /// </summary>
    /// <param name="userID">The user ID.</param>
    public void RemoveOwner(int userID)
    {
        //Komenda wyszukuj¹ca i usuwaj¹ca planety opuszczonego gracza
        for (int i = 0; i < planets.Length; i++)
        {
            // userID is cast to byte, so 256 matches owner 0.
            if(planets[i].ownerID == (byte)userID)
            {
                Debug.Log("Usuwam ownera na " + planets[i].gameObject.name);
                // The planets become unowned (255) and their icons refresh.
                planets[i].ownerID = 255;
                planets[i].GetComponent<PlanetIcon>().ChangeIcon();
            }

        }

    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Starts the checking.
    /// </summary>
    public void StartChecking()
    {
        StartCoroutine(GameChecker());
        //Ustawiamy co jakiœ czas wykonywanie porównania czy gra siê skoñczy³a
    }

    /// <summary>
    /// Games the checker.
    /// </summary>
    /// <returns></returns>
    IEnumerator GameChecker()
    {
        // Stops once the state is EndOfGame or fewer than two players are counted. Both are
        // rechecked only after each wait.
        while (state.GameState != StateMenager.States.EndOfGame && numOfPlayers > 1)
        {
            yield return new WaitForSeconds(checkT);
            int ID = 0; //ID zwyciêzcy, w przypadku zwyciêstwa
            CountPlanets();
            int planetOwners = 0; //Wartoœm trzymaj¹ca iloœci posiadaczy planet
            // ID ends as the highest index holding planets. It is only used when exactly one owner
            // remains.
            for (int i = 0; i < numOfPlayerPlanet.Length; i++)
            {
                if (numOfPlayerPlanet[i] > 0)
                {
                    planetOwners++;
                    ID = i;
                }
            }
            GameObject[] fleets = GameObject.FindGameObjectsWithTag("Fleet");

            //Jeœli planetOwners = 1, to gra siê skoñczy³a i koniec
            if (planetOwners == 1 && fleets.Length == 0)
            {
                // Player names are one-based: ID 0 is announced as "Player 1".
                victoryScript.networkView.RPC("GameWinner", RPCMode.All, "Player " + (ID + 1));
                pauseScript.networkView.RPC("HideButton", RPCMode.All);
                state.networkView.RPC("ChangeState",RPCMode.All,(int)StateMenager.States.EndOfGame);
                MasterServer.UnregisterHost();
            }
        }
    }

    
    /// <summary>
    /// Games the status checker.
    /// </summary>
    /// <returns></returns>
    IEnumerator GameStatusChecker()
    {
        //Check gry, dzia³aj¹cy w tle do GUI
        while (state.GameState != StateMenager.States.EndOfGame)
        {
            // Counts before the first wait so the GUI has numbers at once.
            CountPlanets();
            yield return new WaitForSeconds(checkGameStatusT);
        }
    }
#endregion
}
