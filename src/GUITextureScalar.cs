/*
 * Scales a GUITexture's whole pixel inset, position and size alike, by screen width or height over
 * scaleBase, relative to the inset captured in Awake. It recomputes only when the watched
 * dimension changes.
 */
using UnityEngine;

public class GUITextureScalar : MonoBehaviour {
	
	public scaleModes ScaleMode = scaleModes.Width;
	
	public enum scaleModes
	{
		Width,
		Height
	}
	
	Rect _baseSize;
	float scale;
	int prevValue;
    public float scaleBase = 640;
	
	void Awake () {
		_baseSize = guiTexture.pixelInset;
	}
	
	// Update is called once per frame
	void Update () {
		if(ScaleMode == scaleModes.Width)
		{
			if(prevValue != Screen.width)
			{
				prevValue = Screen.width;
				scale = Screen.width/scaleBase;
				// An inset of 100x50 with base 640 on a 960-wide screen becomes 150x75.
				guiTexture.pixelInset = new Rect(_baseSize.x*scale,_baseSize.y*scale,_baseSize.width*scale,_baseSize.height*scale);
			}
		}
		else if(ScaleMode == scaleModes.Height)
		{
			if(prevValue != Screen.height)
			{
				prevValue = Screen.height;
				scale = Screen.height/scaleBase;
				guiTexture.pixelInset = new Rect(_baseSize.x*scale,_baseSize.y*scale,_baseSize.width*scale,_baseSize.height*scale);
			}
		}
	}
}
