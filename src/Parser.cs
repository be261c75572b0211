/*
 * Converts vectors, number arrays and planet data to MiniJSON strings and back, so they can travel
 * as single string RPC arguments. Collections are encoded in layers: a vector list is a JSON array
 * of strings that are each a JSON array, and the dictionaries mostly hold already-serialized
 * strings, so readers deserialize the outer object and then each field again. The static RPC
 * receivers decode a payload and apply it to PlanetSpawner.planetsOnScene by index, so sender and
 * receiver must list planets in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class Parser : MonoBehaviour {

    /// <summary>
    /// V3 to string.
    /// </summary>
    /// <param name="v3">The V3.</param>
    /// <returns></returns>
    public static string V3ToString(Vector3 v3)
    {
        float[] coordinates = new float[3] { v3.x, v3.y, v3.z };
        // Gives a three-element JSON array in x, y, z order, which StrToV3 reads back by position.
        return Json.Serialize(coordinates);
    }

    /// <summary>
    /// V3s to string.
    /// </summary>
    /// <param name="v3s">The V3s.</param>
    /// <returns></returns>
    public static string V3sToString(Vector3[] v3s)
    {
        string[] vectors = new string[v3s.Length];

        for (int i = 0; i < vectors.Length; i++)
		{
            // Each element is a string of its own JSON, so the outer array holds strings rather
            // than nested arrays.
            vectors[i] = V3ToString(v3s[i]);
		}
        return Json.Serialize(vectors);
    }

    /// <summary>
    /// STRs to v3.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns></returns>
    public static Vector3 StrToV3(string text)
    {
        object parsed = Json.Deserialize(text);
        // Expects a JSON array; elements after the third are ignored, and fewer than three throw
        // when indexed below.
        object[] coordinates = new object[(parsed as System.Collections.ICollection).Count];
        (parsed as System.Collections.ICollection).CopyTo(coordinates, 0);
        // Convert.ToSingle accepts whichever boxed numeric type the parser returned, whole or
        // fractional.
        return new Vector3(Convert.ToSingle(coordinates[0]), Convert.ToSingle(coordinates[1]), Convert.ToSingle(coordinates[2]));
    }

    /// <summary>
    /// STRs to v3s.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns></returns>
    public static Vector3[] StrToV3s(string text)
    {
        object parsed = Json.Deserialize(text);
        // Copying into string[] works because V3sToString stores each vector as a string; an array
        // of plain arrays would make CopyTo throw.
        string[] vectors = new string[(parsed as System.Collections.ICollection).Count];
        (parsed as System.Collections.ICollection).CopyTo(vectors, 0);
        
        Vector3[] arr = new Vector3[vectors.Length];

        for (int i = 0; i < arr.Length; i++)
        {
            arr[i] = StrToV3(vectors[i]);
        }

        return arr;
    }

    /// <summary>
    /// Ints to string.
    /// </summary>
    /// <param name="units">The units.</param>
    /// <returns></returns>
    public static string IntsToString(int[] units)
    {
        return Json.Serialize(units);
    }

    /// <summary>
    /// STRs to ints.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns></returns>
    public static int[] StrToInts(string text)
    {
        object parsed = Json.Deserialize(text);
        // CopyTo into long[] needs every element boxed as a long, which MiniJSON produces for
        // numbers written without a decimal point; a fractional value would make the copy throw.
        long[] numbers = new long[(parsed as System.Collections.ICollection).Count];
        (parsed as System.Collections.ICollection).CopyTo(numbers, 0);

        int[] arr = new int[numbers.Length];

        for (int i = 0; i < arr.Length; i++)
        {
            // The cast keeps the low 32 bits of values outside int range.
            arr[i] = (int)numbers[i];
        }

        return arr;
    }

    /// <summary>
    /// BYTEs to string.
    /// </summary>
    /// <param name="owners">The owners.</param>
    /// <returns></returns>
    public static string BytesToString(byte[] owners)
    {
        return Json.Serialize(owners);
    }

    /// <summary>
    /// STRs to bytes.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns></returns>
    public static byte[] StrToBytes(string text)
    {
        object parsed = Json.Deserialize(text);
        long[] numbers = new long[(parsed as System.Collections.ICollection).Count];
        (parsed as System.Collections.ICollection).CopyTo(numbers, 0);

        byte[] arr = new byte[numbers.Length];

        for (int i = 0; i < arr.Length; i++)
        {
            // The cast keeps the low 8 bits: 255 stays 255, which GameManager treats as no owner,
            // while 256 would become 0.
            arr[i] = (byte)numbers[i];
        }

        return arr;
    }

    /// <summary>
    /// Planetses to string.
    /// </summary>
    /// <param name="planets">The planets.</param>
    /// <returns></returns>
    public static string PlanetsToString(GameObject[] planets)
    {
        Vector3[] tmpPositions = new Vector3[planets.Length];
        int[] tmpUnits = new int[planets.Length];
        string[] tmpNames = new string[planets.Length];

        for (int i = 0; i < planets.Length; i++)
        {
            tmpPositions[i] = planets[i].transform.position;
            // Requires a PlanetProperties component on every planet; index i lines up across the
            // three arrays.
            tmpUnits[i] = planets[i].GetComponent<PlanetProperties>().unitsCount;
            tmpNames[i] = planets[i].name;
        }

        Dictionary<string, object> dict = new Dictionary<string, object>();

        string position = V3sToString(tmpPositions);
        string units = IntsToString(tmpUnits);

        // Names go in as a raw string array, while positions and units are pre-serialized strings;
        // StrToPlanets reads them back the same mixed way.
        dict.Add(Helper.DictionaryKeysEnum.Name.ToString(), tmpNames);
        dict.Add(Helper.DictionaryKeysEnum.Position.ToString(), position);
        dict.Add(Helper.DictionaryKeysEnum.Units.ToString(), units);

        return Json.Serialize(dict);
    }

    /// <summary>
    /// STRs to planets.
    /// </summary>
    /// <param name="text">The text.</param>
    [RPC]
    public static void StrToPlanets(string text)
    {
        // Text that is not a JSON object gives null here, and the lookups below then throw.
        Dictionary<string, object> dict = Json.Deserialize(text) as Dictionary<string, object>;
        // Trzeba zparsowaæ tablice unityowe

        object names = dict[Helper.DictionaryKeysEnum.Name.ToString()];
        string[] planetsName = new string[(names as System.Collections.ICollection).Count];
        (names as System.Collections.ICollection).CopyTo(planetsName, 0);
        // A non-string Position or Units value makes these casts throw.
        string planetsPosition = (string)dict[Helper.DictionaryKeysEnum.Position.ToString()];
        string planetsUnits = (string)dict[Helper.DictionaryKeysEnum.Units.ToString()];

        Vector3[] planetPosition = StrToV3s(planetsPosition);
        int[] planetUnits = StrToInts(planetsUnits);

        List<GameObject> planetsScene = GameObject.Find(Helper.Container.PlanetSpawner.ToString()).GetComponent<PlanetSpawner>().planetsOnScene;

        // The loop runs over local planets, not the payload; a shorter payload throws inside the
        // try, which logs and moves on to the next planet.
        for (int i = 0; i < planetsScene.Count; i++)
        {
            try
            {
                planetsScene[i].transform.position = planetPosition[i];
                planetsScene[i].GetComponent<PlanetProperties>().unitsCount = planetUnits[i];
                planetsScene[i].name = planetsName[i];
                planetsScene[i].GetComponent<PlanetProperties>().planetName = planetsName[i];
            }
            catch (Exception e)
            {
                Debug.Log("Pierwszy sync?");
                Debug.Log(e);
            }
        }
    }

    public static string valuesToGenerate(string[] name, Vector3[] pos, int[] mat, byte[] owners)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        // Unlike PlanetsToString, the names here are serialized to a string first, so
        // generateFromValues deserializes the Name field twice.
        string serName = Json.Serialize(name);
        string serPos = V3sToString(pos);
        string serMat = IntsToString(mat);
        string serOwners = BytesToString(owners);

        dict.Add(Helper.DictionaryKeysEnum.Name.ToString(), serName);
        dict.Add(Helper.DictionaryKeysEnum.Position.ToString(), serPos);
        dict.Add(Helper.DictionaryKeysEnum.Material.ToString(), serMat);
        dict.Add(Helper.DictionaryKeysEnum.Owner.ToString(), serOwners);

        return Json.Serialize(dict);
    }

    [RPC]
    public static void generateFromValues(string text)
    {
        Dictionary<string, object> dict = Json.Deserialize(text) as Dictionary<string, object>;

        // Names were stored as a JSON string, so this second deserialize yields the actual array.
        object names = Json.Deserialize((string)dict[Helper.DictionaryKeysEnum.Name.ToString()]);
        string[] planetsName = new string[(names as System.Collections.ICollection).Count];
        (names as System.Collections.ICollection).CopyTo(planetsName, 0);
        string posVector = (string)dict[Helper.DictionaryKeysEnum.Position.ToString()];
        string mats = (string)dict[Helper.DictionaryKeysEnum.Material.ToString()];
        string owners = (string)dict[Helper.DictionaryKeysEnum.Owner.ToString()];

        Vector3[] planetPosition = StrToV3s(posVector);
        // The Material integers are decoded here into planetUnits and handed to GenerateMap as its
        // third argument.
        int[] planetUnits = StrToInts(mats);
        byte[] ownersUnsB = StrToBytes(owners);

        PlanetSpawner spawner = GameObject.Find(Helper.Container.PlanetSpawner.ToString()).GetComponent<PlanetSpawner>();

        // No length checks happen here; the four arrays are passed on as decoded.
        spawner.GenerateMap(planetsName, planetPosition, planetUnits, ownersUnsB);
    }

    /// <summary>
    /// Packs the per-planet unit counts and owner IDs as two pre-serialized fields, read back by
    /// unpackUnitsNOwners.
    /// </summary>
    public static string packUnitsNOwners(int[] units, byte[] owners)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        string serUnits = IntsToString(units);
        string serOwners = BytesToString(owners);

        dict.Add(Helper.DictionaryKeysEnum.Units.ToString(), serUnits);
        dict.Add(Helper.DictionaryKeysEnum.Owner.ToString(), serOwners);

        return Json.Serialize(dict);
    }

    /// <summary>
    /// Unpacks the units N owners.
    /// </summary>
    /// <param name="text">The text.</param>
    [RPC]
    public static void unpackUnitsNOwners(string text)
    {
        Dictionary<string, object> dict = Json.Deserialize(text) as Dictionary<string, object>;

        string unitsString = (string)dict[Helper.DictionaryKeysEnum.Units.ToString()];
        string ownersString = (string)dict[Helper.DictionaryKeysEnum.Owner.ToString()];

        int[] planetUnits = StrToInts(unitsString);
        byte[] ownersUnsB = StrToBytes(ownersString);

        List<GameObject> planetsScene = GameObject.Find(Helper.Container.PlanetSpawner.ToString()).GetComponent<PlanetSpawner>().planetsOnScene;

        for (int i = 0; i < planetsScene.Count; i++)
        {
            try
            {
                PlanetProperties planetProp = planetsScene[i].GetComponent<PlanetProperties>();
                planetProp.unitsCount = planetUnits[i];
                // ChangeIcon runs only when the owner actually changes, so an unchanged owner
                // leaves the icon alone.
                if (planetProp.ownerID != ownersUnsB[i])
                {
                    planetProp.ownerID = ownersUnsB[i];
                    planetsScene[i].GetComponent<PlanetIcon>().ChangeIcon();
                }
                else
                {
                    planetProp.ownerID = ownersUnsB[i];
                }
            }
            catch (Exception e)
            {
                // A failure for one planet, such as a shorter payload or a missing component, is
                // logged, and the rest still update.
                Debug.Log(e);
            }
        }
    }
}
