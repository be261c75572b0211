using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    // The SinglePlayer map (Map2): Planet1 (player 0) and Planet2 (player 1), 10 units each, and the debug send buttons.
    static Host SinglePlayer()
    {
        Host host = Play.Menu().Do("click Start", "click Singleplayer", "click Map2");
        Assert.Equal(3, host.Current.Level);
        return host;
    }

    static GameObject[] Fleets(Host host) { return host.On(1, () => GameObject.FindGameObjectsWithTag("Fleet")); }

    // By the seeded rolls a fleet sent to the black hole is destroyed, returns with three times its units,
    // reinforces every planet of its owner, or returns and starts a bonus on them; a prize roll on a branch's
    // lowest value takes that branch alone.
    [Theory]
    [InlineData(0, 0, 0, 0)]
    [InlineData(40, 3, 0, 0)]
    [InlineData(70, 1, 1, 0)]
    [InlineData(90, 1, 0, 1)]
    public void BlackHoleDestroysReturnsReinforcesOrGivesABonus(int prize, int home, int other, int bonus)
    {
        Host host = Play.Hosting(1).Do("wait 6");
        PlanetProperties planet = host.Planet("Planet00"), second = host.Planet("Blank0");
        second.ownerID = 0;
        planet.unitsCount = 60;
        planet.unitsIncome = second.unitsIncome = 1000;
        Vector3 hole = host.Find("BlackHole").transform.position;
        host.Seeing("Planet00").Do("click Planet00");
        host.On(1, () => { host.Get<CameraControl>("CameraControl").SetCameraLook(hole); return 0; });
        host.Do("wait 3", "dclick BlackHole");
        int kept = planet.unitsCount, others = second.unitsCount, units = Fleets(host).Single().GetComponent<MoveTo>().unitsCount;
        Assert.Equal(30, units);
        int seed = Enumerable.Range(0, 100000).First(s =>
        {
            Random.seed = s;
            return Random.Range(0, 100) < 10 && Random.Range(0, 100) == prize;
        });
        host.On(1, () => Random.seed = seed);

        host.Do("wait 17");
        Assert.Empty(Fleets(host));
        Assert.Equal(kept + home * units, planet.unitsCount);
        Assert.Equal(others + other * units, second.unitsCount);
        Assert.Equal(bonus * units / 10, planet.bonus);
        Assert.Equal(bonus * units / 10, second.bonus);
    }

    // The debug buttons send half of Planet2's units to Planet1, and half of Planet1's back.
    [Fact]
    public void DebugButtonsSendHalfTheUnitsBothWays()
    {
        Host host = SinglePlayer().Do("click a - > b");
        GameObject fleet = Fleets(host).Single();
        Assert.Equal(5, host.Current.Objects.Count(o => o.transform.parent == fleet.transform));
        Assert.StartsWith("units 5 ", host.Item("Planet2").Detail);

        host.Do("wait 4");
        Assert.Empty(Fleets(host));
        Assert.StartsWith("units 5 icon Materials/icon0", host.Item("Planet1").Detail);
        Assert.Equal(0, host.Planet("Planet1").ownerID);

        host.Do("click a < - b", "wait 4");
        Assert.StartsWith("units 2 icon Materials/icon0", host.Item("Planet1").Detail);
        Assert.StartsWith("units 3 icon Materials/icon1", host.Item("Planet2").Detail);
    }

    // Parser's packs round-trip, a map pack builds the map through PlanetSpawner, and the planet packs apply to it.
    [Fact]
    public void ParserPacksRoundTripAndBuildTheMap()
    {
        Vector3[] points = { new Vector3(1.5f, 0, -2), new Vector3(3, -25, 24) };
        Assert.Equal(points[0], Parser.StrToV3(Parser.V3ToString(points[0])));
        Assert.Equal(points[0], Parser.StrToV3("[1.5,0,-2]"));
        Assert.Equal(points, Parser.StrToV3s(Parser.V3sToString(points)));
        Assert.Equal(new[] { 7, -3, 0 }, Parser.StrToInts(Parser.IntsToString(new[] { 7, -3, 0 })));
        Assert.Equal(new byte[] { 0, 3, 255 }, Parser.StrToBytes(Parser.BytesToString(new byte[] { 0, 3, 255 })));

        Host host = Play.Menu().Do("click Start", "click Multiplayer", "wait 1");
        string[] names = { "Home", "Rock" };
        host.On(1, () => { Parser.generateFromValues(Parser.valuesToGenerate(names, points, new[] { 0, 1 }, new byte[] { 2, 255 })); return 0; });
        host.Do("wait 1");
        List<GameObject> planets = host.Get<PlanetSpawner>("PlanetSpawner").planetsOnScene;
        Assert.Equal(names, planets.Select(p => p.name));
        Assert.Equal(points, planets.Select(p => p.transform.position));
        Assert.Equal(new byte[] { 2, 255 }, planets.Select(p => p.GetComponent<PlanetProperties>().ownerID));
        Assert.Equal(new[] { 10, 5 }, planets.Select(p => p.GetComponent<PlanetProperties>().unitsCount));

        string pack = Parser.PlanetsToString(planets.ToArray());
        planets[0].transform.position = Vector3.zero;
        planets[1].GetComponent<PlanetProperties>().unitsCount = 99;
        host.On(1, () => { Parser.StrToPlanets(pack); return 0; });
        Assert.Equal(points, planets.Select(p => p.transform.position));
        Assert.Equal(new[] { 10, 5 }, planets.Select(p => p.GetComponent<PlanetProperties>().unitsCount));

        host.On(1, () => { Parser.unpackUnitsNOwners(Parser.packUnitsNOwners(new[] { 4, 6 }, new byte[] { 1, 255 })); return 0; });
        Assert.Equal(new[] { 4, 6 }, planets.Select(p => p.GetComponent<PlanetProperties>().unitsCount));
        Assert.Equal(1, planets[0].GetComponent<PlanetProperties>().ownerID);
        Assert.Contains("icon Materials/icon1", host.Item("Home").Detail);
    }

    // SendTo sends half rounded down: 7 units send 3 and keep 3; 1 unit sends nothing.
    [Fact]
    public void SendToSendsHalfRoundedDown()
    {
        Host host = SinglePlayer();
        PlanetProperties planet = host.Planet("Planet2");
        planet.unitsCount = 7;
        host.Do("click a - > b");
        Assert.Equal(3, Fleets(host).Single().GetComponent<MoveTo>().unitsCount);
        Assert.Equal(3, planet.unitsCount);

        host.Do("wait 4");
        planet.unitsCount = 1;
        host.Do("click a - > b");
        Assert.Empty(Fleets(host));
        Assert.Equal(1, planet.unitsCount);
    }

    // Another owner's fleet lowers the units; at 0 or below the planet goes to the fleet's owner with the
    // excess, income 1.0 and that owner's icon; an own fleet adds its units.
    [Fact]
    public void FleetsFightCaptureOrReinforce()
    {
        Host host = null;
        foreach (int[] fight in new[] { new[] { 8, 3, 0 }, new[] { 3, 2, 1 }, new[] { 5, 0, 1 } })
        {
            host = SinglePlayer();
            PlanetProperties planet = host.Planet("Planet1");
            planet.unitsCount = fight[0];
            host.Do("click a - > b", "wait 4");
            Assert.Equal(fight[1], planet.unitsCount);
            Assert.Equal(fight[2], planet.ownerID);
            Assert.Equal(fight[2] == 1 ? 1.0f : 2.0f, planet.unitsIncome);
            Assert.Contains("icon Materials/icon" + fight[2], host.Item("Planet1").Detail);
        }
        host.Do("click a - > b", "wait 4");
        Assert.Equal(2, host.Planet("Planet1").unitsCount);
    }

    // Coroutines started by name: "UnitIncome" with a value it does not take runs the income, "Bonus"
    // without one holds the bonus for its seconds, "DestroyObject" takes its pair and applies the fleet 1 s after arrival.
    [Fact]
    public void CoroutinesStartedByName()
    {
        Host host = SinglePlayer().Do("click a - > b");
        PlanetProperties planet = host.Planet("Planet1");
        for (int frame = 0; frame < 600 && !host.Current.Objects.Any(o => o.name.Contains("SmallExplosion")); frame++) host.Frames(1);
        host.Do("wait 0.95");
        Assert.Single(Fleets(host));
        Assert.Equal(10, planet.unitsCount);
        host.Do("wait 0.1");
        Assert.Empty(Fleets(host));
        Assert.Equal(5, planet.unitsCount);

        host.Get<StateMenager>("StateManager").GameState = StateMenager.States.PlayingGame;
        host.Do("wait 2");
        int units = planet.unitsCount;
        host.Do("wait 4");
        Assert.Equal(units + 2, planet.unitsCount);

        host.On(1, () => { planet.StartBonus(20); return 0; });
        Assert.Equal(2, planet.bonus);
        units = planet.unitsCount;
        host.Do("wait 4");
        Assert.Equal(units + 6, planet.unitsCount);
        host.Do("wait 15.5");
        Assert.Equal(2, planet.bonus);
        host.Do("wait 1");
        Assert.Equal(0, planet.bonus);
    }
}
