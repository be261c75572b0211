/*
 * Loads a map scene when one of the first numOfMaps textures is clicked: map i loads the build
 * index after the current scene plus i, so map scenes must directly follow this scene.
 */
using UnityEngine;

public class MenuSelectMap : MonoBehaviour {
	public GUITexture[] maps;
	public int numOfMaps = 3;
	// Use this for initialization
	void Start () {
	}
	
	void Update () {	
		if(Input.GetMouseButtonUp(0))
		{
			for(int i=0; i < numOfMaps; i++)
			{
				if(maps[i].HitTest(Input.mousePosition))
				{
					Application.LoadLevel(Application.loadedLevel + i + 1);
				}
			}
		}
	}

	private void OnEnable ()
	{
		for(int i=0; i < numOfMaps; i++)
		{
			maps[i].enabled = true;
		}
	}

	private void OnDisable ()
	{
		for(int i=0; i < maps.Length; i++)
		{
			maps[i].enabled = false;
		}
	}
}
