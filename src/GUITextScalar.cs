/*
 * Rescales a GUIText's pixel offset and font size by screen width or height divided by scaleBase,
 * relative to the values captured in Awake. Update recomputes only when the watched dimension
 * differs from the last one seen.
 */
using UnityEngine;

public class GUITextScalar : MonoBehaviour {
	public scaleModes ScaleMode = scaleModes.Width;
	public enum scaleModes
	{
		Width,
		Height
	}
	
	Vector2 _basePosition;
	int _baseFontSize;
	float scale;
	int prevValue;
    public float scaleBase = 640;
	
	void Awake () {
		_basePosition = guiText.pixelOffset;
		_baseFontSize = guiText.fontSize;
	}
	
	// Update is called once per frame
	void Update () {
		if(ScaleMode == scaleModes.Width)
		{
			if(prevValue != Screen.width)
			{
				prevValue = Screen.width;
				scale = Screen.width/scaleBase;
				guiText.pixelOffset = new Vector2(_basePosition.x*scale,_basePosition.y*scale);
				// Truncated, e.g. base 20 at width 800 gives 25.
				guiText.fontSize = (int)(_baseFontSize*scale);
			}
		}
		else if(ScaleMode == scaleModes.Height)
		{
			if(prevValue != Screen.height)
			{
				prevValue = Screen.height;
				scale = Screen.height/scaleBase;
				guiText.pixelOffset = new Vector2(_basePosition.x*scale,_basePosition.y*scale);
				guiText.fontSize = (int)(_baseFontSize*scale);
			}
		}
	}
}
