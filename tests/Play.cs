using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The devices share one process-wide engine stand-in, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's host as a person would: typed commands, and what `show` lists.
static class Play
{
    // A host whose first device has passed the splash and shows the main menu.
    public static Host Menu()
    {
        var host = new Host();
        host.Wait(12);
        Assert.Equal(1, host.Current.Level);
        return host;
    }

    public static Host Do(this Host host, params string[] commands)
    {
        foreach (string command in commands) host.Execute(command);
        return host;
    }

    // The first thing `show` lists under that name, text or style, or null.
    public static Host.Item Item(this Host host, string name)
    {
        return host.Items().FirstOrDefault(i => i.Is(name));
    }

    public static bool Shows(this Host host, string name) { return host.Item(name) != null; }

    public static T Get<T>(this Host host, string name) where T : Component
    {
        return host.Find(name).GetComponent<T>();
    }

    // Runs fn on device n (1-based), as that device's own scripts would see the world.
    public static T On<T>(this Host host, int n, Func<T> fn) { return Device.All[n - 1].Use(fn); }

    // Device 1 hosts a game named Alpha for `players` players and waits in the lobby.
    public static Host Hosting(int players)
    {
        Host host = Menu().Do("click Start", "click Multiplayer", "wait 1", "click b_createServer", "click l_textField", "type Alpha");
        for (int n = 2; n > players; n--) host.Do("click b_left");
        return host.Do("click b_startServer");
    }

    // Device 2 has just joined device 1's two-player game from the server list.
    public static Host Joined()
    {
        return Hosting(2).Do("device", "wait 12", "click Start", "click Multiplayer", "wait 1", "click b_serverList", "click Alpha - 1/2");
    }

    // A two-player game under way: device 1 hosts, device 2 joined from the server list.
    public static Host Game()
    {
        Host host = Joined().Do("wait 8");
        Assert.Equal(StateMenager.States.PlayingGame, host.State(1));
        return host.Do("use 1");
    }

    public static PlanetProperties Planet(this Host host, string name) { return host.Get<PlanetProperties>(name); }

    public static StateMenager.States State(this Host host, int n)
    {
        return host.On(n, () => GameObject.Find("StateManager").GetComponent<StateMenager>().GameState);
    }

    // The map is laid out from the clock, so another planet can hide this one: the camera is turned with
    // right-button drags, as a person would, until a click on it reaches it.
    public static Host Seeing(this Host host, string name)
    {
        for (int turn = 0; turn < 10 && !Reaches(host, name); turn++) host.Do("drag 100 0", "wait 2");
        return host;
    }

    public static bool Reaches(Host host, string name) { return host.Item(name)?.Aim != null; }
}
