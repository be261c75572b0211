/*
 * Sends ships between planets. SendTo splits this planet's units in half, and SpawnFleet builds a
 * Fleet object holding one Ship child per unit, tinted by owner, with a MoveTo that carries
 * target, home, count and owner. ReturnFleet reuses an existing MoveTo instead, pointing it back
 * at where it came from.
 */
using UnityEngine;

public class FleetSpawner : MonoBehaviour
{
    /// <summary>
    /// Spawns the fleet.
    /// </summary>
    /// <param name="home">The home.</param>
    /// <param name="count">The count.</param>
    /// <param name="target">The target.</param>
    /// <returns></returns>
    public GameObject SpawnFleet(GameObject home, int count, GameObject target)
    {
        GameObject shipObject = (GameObject)Resources.Load("Prefabs/Objects/Ship");
        GameObject fleetObject = (GameObject)Resources.Load("Prefabs/Objects/Fleet");

        

        byte id = home.GetComponent<PlanetProperties>().ownerID;
        // Owner 255 marks an unowned planet and maps to material ship0; owner k maps to ship(k+1),
        // so owner 0 uses ship1.
        if (id == 255)
        {
            id = 0;
        }
        else
        {
            id++;
        }
            
        shipObject.renderer.material = (Material)Resources.Load("Materials/ship" + id);
        GameObject fleetObjectInstance = (GameObject)Instantiate(fleetObject, home.transform.position, Quaternion.identity);
        fleetObjectInstance.transform.position = home.transform.position;
        for (int i = 0; i < count; i++)
        {
            GameObject shipObjectInstance = (GameObject)Instantiate(shipObject, home.transform.position, Quaternion.identity);
            shipObjectInstance.transform.parent = fleetObjectInstance.transform;
        }

        MoveTo moveTo = fleetObjectInstance.AddComponent<MoveTo>();

        moveTo.fromHome = gameObject;
        moveTo.target = target.transform;
        moveTo.unitsCount = count;
        moveTo.ownerID = home.GetComponent<PlanetProperties>().ownerID;

        return fleetObject;
    }

    /// <summary>
    /// Sends to.
    /// </summary>
    /// <param name="target">The target.</param>
    public void SendTo(GameObject target)
    {
        PlanetProperties self = GetComponent<PlanetProperties>();
        // Integer halving: 6 units sends a fleet of 3 and leaves 3, while 1 unit gives 0, so
        // nothing is sent.
        if (self.unitsCount / 2 > 0)
        {
            SpawnFleet(gameObject, self.unitsCount / 2, target);
            self.unitsCount /= 2;
        }

    }

    /// <summary>
    /// Returns the fleet.
    /// </summary>
    /// <param name="count">The count.</param>
    /// <param name="target">The target.</param>
    public void ReturnFleet(int count, MoveTo target)
    {
        // Reads fromHome before it is replaced below, so the fleet heads back to its previous
        // home.
        target.target = target.fromHome.transform;
        target.unitsCount = count;
        target.fromHome = gameObject;
    }
}
