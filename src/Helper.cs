using UnityEngine;

/// <summary>
/// Enum names are used via ToString() as object names, tags, JSON keys and scene names. Renaming a
/// member changes the string that is looked up.
/// </summary>
public class Helper : MonoBehaviour {
    /// <summary>
    /// Tagi obiektów na scenie
    /// </summary>
    public enum TagsEnum { Planet, Player, Fleet, Server, BlackHole, GameMaster }

    /// <summary>
    /// String dictionary do przechowywania danych w zmennych
    /// </summary>
    public enum DictionaryKeysEnum { Position, Units, Name, Owner, Material }

    /// <summary>
    /// Kontenery istotne w grze.
    /// </summary>
    public enum Container { CameraControl, StateManager, GameManager, PlanetSpawner, NetworkManager, ServerOption }

    /// <summary>
    /// Sceny
    /// </summary>
    public enum SceneEnum { Splash, Menu, Tutorial, SinglePlayer, MultiPlayer }

    /// <summary>
    /// Enumy do typów parsów, niepotrzebne w tym momencie
    /// </summary>
    public enum ParseEnum { V3, Int, Byte, Dict }
}
