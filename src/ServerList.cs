/*
 * Shows up to maxNumOfServers server textures while enabled and hides the whole array when
 * disabled; a click on one of them only writes a log message.
 */
using UnityEngine;

public class ServerList : MonoBehaviour {
	public GUITexture[] servers;
	public int maxNumOfServers = 3;
	// Use this for initialization
	void Start () {
	}
	
	void Update () {	
		if(Input.GetMouseButtonUp(0))
		{
			for(int i=0; i < maxNumOfServers; i++)
			{
				if(servers[i].HitTest(Input.mousePosition))
				{
					Debug.Log("Connecting to?");
				}
			}
		}
	}

	private void OnEnable ()
	{
		for(int i=0; i < maxNumOfServers; i++)
		{
			servers[i].enabled = true;
		}
	}

	private void OnDisable ()
	{
		for(int i=0; i < servers.Length; i++)
		{
			servers[i].enabled = false;
		}
	}
}
