using UnityEngine;

public class FPSCounter : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Frame rate from this frame alone, so the shown value changes every frame.
		guiText.text = "FPS: "+(1.0f/Time.deltaTime).ToString("F");
	}
}
