using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    static PlanetProperties Planet(Host host, int n, string name)
    {
        return host.On(n, () => GameObject.Find(name).GetComponent<PlanetProperties>());
    }

    // The counters of the create-server window, or the planet counts of the in-game status bar.
    static string[] Fields(Host host)
    {
        return host.Items().Where(i => i.Detail == "l_labelField").Select(i => i.Name).ToArray();
    }

    // Turns device 1's camera to that planet with the game's CameraControl.SetCameraLook.
    static void Turn(Host host, string name)
    {
        host.On(1, () => { host.Get<CameraControl>("CameraControl").SetCameraLook(GameObject.Find(name).transform.position); return 0; });
        host.Do("wait 2");
    }

    // Hosting shows the waiting window, the master server lists the host by name; Escape cancels.
    [Fact]
    public void HostWaitsIsListedAndEscapeCancels()
    {
        Host host = Play.Menu().Do("click Start", "click Multiplayer", "wait 1", "click b_createServer", "click l_textField", "type Alpha", "click b_right", "click b_startServer");
        Assert.Equal(1, host.Items().Count(i => i.Name == "Connected!"));
        Assert.Equal(2, host.Items().Count(i => i.Name == "Not connected.."));

        host.Do("device", "wait 12", "click Start", "click Multiplayer", "wait 1", "click b_serverList");
        Assert.True(host.Shows("Alpha - 1/3"));

        host.Do("use 1", "key Escape", "wait 0.1");
        Assert.Equal(4, host.Current.Level);
        Assert.True(host.Shows("b_createServer"));
        Assert.False(host.Do("use 2", "click b_refreshList").Shows("Alpha - 1/3"));
    }

    // A second device joins from the server list; both wait, and the game starts on both when full.
    [Fact]
    public void SecondDeviceJoinsFromTheServerList()
    {
        Host host = Play.Hosting(2).Do("device", "wait 12", "click Start", "click Multiplayer", "wait 1", "click b_serverList");
        Assert.True(host.Shows("Alpha - 1/2"));
        host.Do("click Alpha - 1/2");
        for (int n = 1; n <= 2; n++)
        {
            host.Do("use " + n);
            Assert.True(host.Shows("Waiting..."));
            Assert.Equal(2, host.Items().Count(i => i.Name == "Connected!"));
            Assert.NotEqual(StateMenager.States.PlayingGame, host.State(n));
        }

        host.Do("wait 8");
        Assert.Equal(StateMenager.States.PlayingGame, host.State(1));
        Assert.Equal(StateMenager.States.PlayingGame, host.State(2));
    }

    // Each device is told its slot; then the same planets on both, loading hidden, each camera on
    // its home planet, and the status bar counts in place of the slot window.
    [Fact]
    public void GameStartsAlikeOnBothDevices()
    {
        Host host = Play.Joined().Do("wait 4");
        foreach ((int n, string slot) in new[] { (1, "Textures/frakcja1"), (2, "Textures/frakcja2") })
            Assert.Equal(new[] { "You are playing as...", slot }, host.Do("use " + n).Items().Where(i => i.Kind == "Label").Select(i => i.Name));
        host.Do("wait 4");
        var planets = new List<(string, Vector3, byte)>[2];
        for (int n = 1; n <= 2; n++)
            planets[n - 1] = host.On(n, () => GameObject.FindGameObjectsWithTag("Planet").Select(p => (p.name, p.transform.position, p.GetComponent<PlanetProperties>().ownerID)).OrderBy(p => p.name).ToList());
        Assert.Equal(8, planets[0].Count);
        Assert.Equal(planets[0], planets[1]);

        foreach ((int n, string home) in new[] { (1, "Planet00"), (2, "Planet10") })
        {
            host.Do("use " + n);
            Assert.Equal(StateMenager.States.PlayingGame, host.State(n));
            Assert.False(host.Shows("LoadingScreen"));
            Assert.True((host.Item(home).Centre.Value - new Vector2(320, 240)).magnitude < 2);
            Assert.Equal(new[] { "Textures/frakcja1", "1", "Textures/frakcja2", "1", "Textures/AWESOME_FACE!!!", "6" }, host.Items().Where(i => i.Kind == "Label").Select(i => i.Name));
        }
    }

    // A fleet of half the units leaves on both devices and captures the neutral planet on both.
    [Fact]
    public void FleetLeavesOnBothDevicesAndCaptures()
    {
        Host host = Play.Game();
        host.Seeing("Planet00").Do("click Planet00");
        string target = host.Items().Where(i => i.Detail.Contains("icon255")).Select(i => i.Name).FirstOrDefault(name => Play.Reaches(host, name));
        if (target == null) Turn(host, target = "Blank0");
        host.Seeing(target);
        // Send right after the client took a new count from the host, so both devices hold the same one.
        PlanetProperties home = Planet(host, 2, "Planet00");
        for (int units = home.unitsCount, frame = 0; units == home.unitsCount && frame < 180; frame++) host.Frames(1);
        int sent = home.unitsCount / 2;

        host.Do("dclick " + target);
        for (int n = 1; n <= 2; n++)
        {
            MoveTo fleet = host.On(n, () => GameObject.FindGameObjectsWithTag("Fleet").Single().GetComponent<MoveTo>());
            Assert.Equal(sent, fleet.unitsCount);
            Assert.Equal(sent, Device.All[n - 1].Objects.Count(o => o.transform.parent == fleet.transform));
            Assert.Equal(target, fleet.target.name);
        }

        host.Do("wait 12");
        for (int n = 1; n <= 2; n++)
        {
            Assert.Equal(0, Planet(host, n, target).ownerID);
            Assert.Contains("icon Materials/icon0", host.Do("use " + n).Item(target).Detail);
        }
    }

    // The host grows owned planets by 1 each 2 s; the client only shows the host's counts.
    [Fact]
    public void HostGrowsPlanetsAndClientFollows()
    {
        Host host = Play.Game();
        string[] names = { "Planet00", "Planet10", "Blank0" };
        int[] Units(int n) => names.Select(name => Planet(host, n, name).unitsCount).ToArray();
        // Frames from an income tick on the host: the next ticks come 120, 240, ... frames later.
        int first = Units(1)[0];
        for (int frame = 0; frame < 180 && Units(1)[0] == first; frame++) host.Frames(1);
        int[] start = Units(1);
        host.Wait(8.5f);
        Assert.Equal(new[] { start[0] + 4, start[1] + 4, start[2] }, Units(1));

        int[] client = Units(2);
        for (int frame = 0; frame < 300; frame++) Device.All[1].Frame();
        Assert.Equal(client, Units(2));

        for (int frame = 0; frame < 120; frame++) Device.All[0].Frame();
        Assert.Equal(start[0] + 5, Units(1)[0]);
        Assert.NotEqual(Units(1), Units(2));
        host.Wait(1);
        Assert.Equal(Units(1), Units(2));
    }

    // The last other player loses its planet; both devices show the winner; Menu and Exit work.
    [Fact]
    public void CapturingTheLastEnemyPlanetWinsOnBothDevices()
    {
        Host host = Play.Game();
        host.Seeing("Planet00").Do("click Planet00");
        Turn(host, "Planet10");
        Planet(host, 1, "Planet10").unitsCount = 1;
        host.Seeing("Planet10").Do("dclick Planet10", "wait 15");

        for (int n = 1; n <= 2; n++)
        {
            host.Do("use " + n);
            Assert.Equal("Player 1", host.Item("Winner").Text);
            Assert.False(host.Shows("PauseButton"));
            Assert.Equal(StateMenager.States.EndOfGame, host.State(n));
        }
        Assert.Equal(1, host.Do("click Menu").Current.Level);
        Assert.False(host.Do("use 1", "click Exit").Current.Running);
    }

    // A client that quits leaves its planets neutral and the host wins; a host that leaves resets the client.
    [Fact]
    public void LeavingFreesPlanetsOrSendsTheClientBackToTheLobby()
    {
        Host host = Play.Game().Do("use 2", "quit", "wait 3");
        Assert.Equal(255, host.Planet("Planet10").ownerID);
        Assert.Equal("Player 1", host.Item("Winner").Text);

        host = Play.Game().Do("click PauseButton", "click Menu", "use 2", "wait 1");
        Assert.Equal(1, Device.All[0].Level);
        Assert.True(host.Shows("b_createServer"));
        Assert.NotEqual(StateMenager.States.PlayingGame, host.State(2));
    }

    // The create-server arrows hold players to 1-4, planets per player to 1-4, additional planets to 0-4.
    [Fact]
    public void ServerOptionCountersStayWithinBounds()
    {
        Host host = Play.Menu().Do("click Start", "click Multiplayer", "wait 1", "click b_createServer");
        Assert.Equal(new[] { "2", "1", "3" }, Fields(host));
        foreach ((string arrow, string[] bounds) in new[] { ("b_left", new[] { "1", "1", "0" }), ("b_right", new[] { "4", "4", "4" }) })
        {
            for (int pair = 1; pair <= 3; pair++)
                for (int i = 0; i < 5; i++) host.Do("click " + arrow + " " + pair);
            Assert.Equal(bounds, Fields(host));
        }
    }

    // GameManager counts 255 as neutral and skips (logs) an unknown owner; RemoveOwner frees a player's planets.
    [Fact]
    public void GameManagerCountsOwnersAndRemovesOne()
    {
        Host host = Play.Game();
        host.Planet("Blank0").ownerID = 7;
        host.Do("wait 1");
        Assert.Contains(host.Lines, l => l.StartsWith("[1]") && l.Contains("ownerID = 7"));
        Assert.Equal(new[] { "1", "1", "5" }, Fields(host));

        host.On(1, () => { host.Get<GameManager>("GameManager").RemoveOwner(1); return 0; });
        Assert.Equal(255, host.Planet("Planet10").ownerID);
        Assert.Contains("icon Materials/icon255", host.Item("Planet10").Detail);
        Assert.Equal(new[] { "1", "0", "6" }, Fields(host.Do("wait 0.6")));
    }
}
