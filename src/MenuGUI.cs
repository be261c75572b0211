/*
 * Rescales and repositions the main menu's GUITexture elements when the screen width changes.
 * Awake records each element's authored pixel inset once. Update then derives a scale against a
 * 640-pixel base whenever the width changes, and rebuilds every inset from those recorded values,
 * so repeated resizes never compound. The left and right button columns share fixed vertical steps
 * of 53 units, and the map and server lists reuse the Start button's size.
 */
using UnityEngine;

public class MenuGUI : MonoBehaviour {
	public GUITexture Background;
	public GUITexture Title;

	public GUITexture Credits;
	public GUITexture Exit;
	public GUITexture Frame;
	public GUITexture Host;
	public GUITexture Join;
	public GUITexture Back;
	public GUITexture Options;
	public GUITexture Start;

	public GUITexture FB;
	public GUITexture TW;
	public GUITexture Web;

	public GUITexture[] servers;
	public GUITexture[] maps;
	
	private Rect BackgroundSize;
	private Rect TitleSize;

	private Rect CreditsSize;
	private Rect ExitSize;
	private Rect HostSize;
	private Rect JoinSize;
	private Rect BackSize;
	private Rect OptionsSize;
	private Rect StartSize;

	private Rect FBSize;
	private Rect TWSize;
	private Rect WebSize;

	private Rect MapsNServer;

	private float scaleWidth;
	public float fromLeft = 50f;
	public float fromRight = -290f;

	/// <summary>
	/// Starts at the 640 base, so if the screen starts 640 pixels wide the check in Update does not
	/// pass and the authored insets stay, which matches a scale of 1.
	/// </summary>
	private int width = 640;

	private void Awake (){
		SetVariables();
	}

	private void Update (){
		if(width != Screen.width)
		{
			 if(Screen.width > Screen.height)
			 {
			 	width = Screen.width;
			 }
			 else
			 {
			 	width = Screen.height;
			 }
			 // For example, a 1280-pixel-wide screen gives 1280/640 = 2, doubling every offset and
			 // size below.
			 scaleWidth = Screen.width/640f; 		//CheckingBaseWidth
			 SetIconLocation();
		}
	}	
	
	private void SetVariables ()
	{
		// Must run before SetIconLocation overwrites the insets, because the layout is always
		// computed from these originals.
		BackgroundSize = Background.pixelInset;
		TitleSize = Title.pixelInset;

		StartSize = Start.pixelInset;
		OptionsSize = Options.pixelInset;
		CreditsSize = Credits.pixelInset;
		ExitSize = Exit.pixelInset;
		HostSize = Host.pixelInset;
		JoinSize = Join.pixelInset;
		BackSize = Back.pixelInset;
		FBSize = FB.pixelInset;
		TWSize = TW.pixelInset;
		WebSize = Web.pixelInset;

		MapsNServer = StartSize;
	}
	
	private void SetIconLocation ()
	{
		// Centred on the texture's anchor: a 400-wide background at scale 2 becomes x = -400 with
		// width 800.
		Background.pixelInset = new Rect(-BackgroundSize.width/2*scaleWidth, -BackgroundSize.height/2*scaleWidth, BackgroundSize.width*scaleWidth, BackgroundSize.height*scaleWidth);
		Title.pixelInset = new Rect(-TitleSize.width/2*scaleWidth, -110*scaleWidth, TitleSize.width*scaleWidth, TitleSize.height*scaleWidth);

		Start.pixelInset = new Rect(fromLeft*scaleWidth, 53*scaleWidth, StartSize.width*scaleWidth, StartSize.height*scaleWidth);
		Options.pixelInset = new Rect(fromLeft*scaleWidth, 0*scaleWidth, OptionsSize.width*scaleWidth, OptionsSize.height*scaleWidth);
		Credits.pixelInset = new Rect(fromLeft*scaleWidth, -53*scaleWidth, CreditsSize.width*scaleWidth, CreditsSize.height*scaleWidth);
		Exit.pixelInset = new Rect(fromLeft*scaleWidth, -106*scaleWidth, ExitSize.width*scaleWidth, ExitSize.height*scaleWidth);

		Join.pixelInset = new Rect(fromRight*scaleWidth, 53*scaleWidth, JoinSize.width*scaleWidth, JoinSize.height*scaleWidth);
		Host.pixelInset = new Rect(fromRight*scaleWidth, 0*scaleWidth, HostSize.width*scaleWidth, HostSize.height*scaleWidth);
		Back.pixelInset = new Rect(fromRight*scaleWidth, -53*scaleWidth, BackSize.width*scaleWidth, BackSize.height*scaleWidth);

		// Social icons keep their authored position, scaled, and use the height for both sides so
		// they stay square.
		Web.pixelInset = new Rect(WebSize.x*scaleWidth, WebSize.y*scaleWidth, WebSize.height*scaleWidth, WebSize.height*scaleWidth);
		TW.pixelInset = new Rect(TWSize.x*scaleWidth, TWSize.y*scaleWidth, TWSize.height*scaleWidth, TWSize.height*scaleWidth);
		FB.pixelInset = new Rect(FBSize.x*scaleWidth, FBSize.y*scaleWidth, FBSize.height*scaleWidth, FBSize.height*scaleWidth);

		for(int i=0; i < maps.Length; i++)
		{
			// Works out to 53 - 53*i, so maps 0, 1 and 2 sit at 53, 0 and -53, the same rows the
			// server entries below use.
			maps[i].pixelInset =  new Rect(fromLeft*scaleWidth, (53*2-53 - 53*i)*scaleWidth, MapsNServer.width*scaleWidth, MapsNServer.height*scaleWidth);
		}

		for(int i = 0; i < servers.Length; i++)
		{
				servers[i].pixelInset =  new Rect(fromLeft*scaleWidth, (53-53*i)*scaleWidth, MapsNServer.width*scaleWidth, MapsNServer.height*scaleWidth);
		}
	}
}
