/*
 * Maps an owner ID to its player colour: IDs 0 to 3 have fixed colours and any other ID gets gray.
 */
using UnityEngine;

public class PlanetColor {
	public static Color GetColor(int id){
		switch (id) {
			case 0: return new Color(0.2784314f, 0.9960784f, 0.9960784f ,1f); 
			case 1: return new Color(0.02352941f, 1f, 0f ,1f); 
			case 2: return new Color(1f, 0f, 0f ,1f); 
			case 3: return new Color(1f, 0.9450981f, 0.02745098f ,1f);
			default: return Color.gray;
		}
	}
}
