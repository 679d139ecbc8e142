/*
 * Sizes a splash logo to the screen shape and caps the frame rate by device generation. After one
 * second it starts loading the Pottery scene asynchronously. Update re-sizes the logo whenever the
 * screen switches between taller and wider.
 */
using UnityEngine;

public class Loader : MonoBehaviour 
{
	public GUITexture logoIdRenderer;
	private bool m_bIsPortrait;
	
	public float scaleIPhone5 = 1f;
	public float scaleIPhone = 1f;
	public float scaleIPad = 1f;
	public float scaleAndroid = 1f;
	
	void Awake()
	{
		ResizeSplash();
	}
	
	// Use this for initialization
	private void Start () 
	{
		if (iPhoneSettings.generation == iPhoneGeneration.iPad1Gen || iPhoneSettings.generation == iPhoneGeneration.iPhone3GS || 
		    iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen)
		{
			Application.targetFrameRate = 30; // Only for iPad 1 / iPhone 3GS / iPod touch 4
		}
		else
		{
			Application.targetFrameRate = 60;
		}
		
		//start analytics
		FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY");
		
		//fcb
		FacebookLorlaRix.init();
		
		Invoke("_load", 1.0f);
	}
	
	private void _load()
	{
		//load new level
		Application.LoadLevelAsync("Pottery");
	}
	
	void Update()
	{
		bool newPortrait = (Screen.height > Screen.width);
		if( m_bIsPortrait != newPortrait )
		{
			ResizeSplash();
		}
	}
	
	private void ResizeSplash()
	{
		m_bIsPortrait = (Screen.height > Screen.width);
		
		// Initial starting scale of the image.. invisible logo
		float fScale = 0.8f;
		float fMaxReduction = 0.5f;
		
		float fAspect = (float)Screen.height / (float)Screen.width;
		// The metric is long side over short side in either orientation: 1136x640 gives 1.775
		// (first field), 960x640 gives 1.5 (second), and 1024x768 gives 1.33 (third).
		float fAspectMetric = ( fAspect >= 1.0f ) ? ( fAspect ) : ( 1.0f/fAspect );
		if( fAspectMetric >= 1.7f )
		{
			fScale = scaleIPhone5;
		}
		else if( fAspectMetric >= 1.49f )
		{
			fScale = scaleIPhone;
		}
		else
		{
			fScale = scaleIPad;
		}
		
		// Cap the image by 50% on any platform
		fScale *= fMaxReduction;
		
		Vector3 vecScale = logoIdRenderer.transform.localScale;
	
		vecScale.x = fScale;
		// This branch runs when the screen is wider than tall, and it swaps x and y. At scale 1 on
		// a wide 1024x768 screen, x is 0.5 and y is 0.375; after the swap y is halved to 0.25, and
		// the Vector2 sets z to 0.
		if( fAspect < 1.0f ) // checking portrait
		{
			vecScale.y = vecScale.x * fAspect;
			vecScale = new Vector3( vecScale.y, vecScale.x, 0.0f );
		}
		else
		{
			vecScale.y = vecScale.x/fAspect;
		}
		vecScale = Vector3.Scale(vecScale, new Vector2( 1.0f, 0.5f ));
		
		logoIdRenderer.transform.localScale = vecScale;
	}


}
