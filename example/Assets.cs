/*
 * Fills the shared Resources.Assets table with every path the game loads. The entries run from
 * bare materials, textures and effect objects to Ship, Icon, Fleet and Planet prefabs assembled
 * from components, and a Player prefab is kept in a static field. Register clears the table first,
 * so running it again replaces the entries rather than adding to them. Scenes.Planet copies the
 * Planet prefab, so each child and component set here appears on every planet.
 */
using UnityEngine;

// The host's assets: prefabs built in code and blank placeholders for the art, made while
// no device is current so that they live in no scene.
public static class Assets
{
    public static GameObject PlayerPrefab;

    public static void Register()
    {
        Resources.Assets.Clear();
        foreach (string name in new[] { "ship0", "ship1", "ship2", "ship3", "ship4", "icon0", "icon1", "icon2", "icon3", "icon255", "Planet_0", "Planet_1" })
            Add("Materials/" + name, new Material());
        foreach (string name in new[] { "frakcja1", "frakcja2", "frakcja3", "frakcja4", "AWESOME_FACE!!!" })
            Add("Textures/" + name, new Texture());
        foreach (string name in new[] { "SmallExplosion", "SparkleParticles", "SparkleParticlesSecondary" })
            Add("Prefabs/Effects/" + name, new GameObject(name));
        Add("Prefabs/Objects/Ship", Rendered("Ship"));
        Add("Prefabs/Objects/Icon", Rendered("Icon"));

        // Tagged Fleet, the tag Host.Items uses to list an object as a fleet.
        GameObject fleet = Add("Prefabs/Objects/Fleet", new GameObject("Fleet"));
        fleet.tag = "Fleet";
        fleet.AddComponent<SphereCollider>().isTrigger = true;
        fleet.AddComponent<Rigidbody>();

        // The selection marker is never added to the table; it reaches the game only through
        // SelectPlanet.prefab, with a shaking Sprite child.
        GameObject marker = Rendered("Selection");
        Rendered("Sprite", marker).AddComponent<Shake>();

        GameObject planet = Add("Prefabs/Objects/Planet", Rendered("Planet"));
        planet.tag = "Planet";
        SphereCollider body = planet.AddComponent<SphereCollider>();
        body.isTrigger = true;
        body.radius = 2f;
        planet.AddComponent<PlanetProperties>();
        planet.AddComponent<PlanetAction>();
        planet.AddComponent<FleetSpawner>();
        planet.AddComponent<SelectPlanet>().prefab = marker;
        planet.AddComponent<PlanetIcon>().playerColor = Rendered("Colour", planet);
        // The Units child holds the TextMesh whose text Host.World prints as the planet's units.
        GameObject units = Scenes.Object("Units", planet);
        units.AddComponent<TextMesh>();
        units.AddComponent<PlanetUnits>();

        PlayerPrefab = new GameObject("Player");
        PlayerPrefab.AddComponent<Player>();
        PlayerPrefab.AddComponent<PlayerProperties>();
        PlayerPrefab.AddComponent<NetworkView>();
    }

    public static T Load<T>(string path) where T : Object
    {
        return (T)Resources.Load(path);
    }

    // A texture placeholder named after what it stands for.
    public static Texture Texture(string name)
    {
        return new Texture { name = name };
    }

    static T Add<T>(string path, T asset) where T : Object
    {
        // The name becomes the full path, so the Fleet object is named Prefabs/Objects/Fleet
        // rather than Fleet.
        asset.name = path;
        Resources.Assets[path] = asset;
        return asset;
    }

    static GameObject Rendered(string name, GameObject parent = null)
    {
        GameObject go = Scenes.Object(name, parent);
        go.AddComponent<Renderer>();
        return go;
    }
}
