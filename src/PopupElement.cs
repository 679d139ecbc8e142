/*
 * Fades a popup and all its child renderers in and out. Start caches the renderers and the
 * original color, then deactivates the hierarchy at zero alpha. Show and Hide set where the timer
 * starts and which way it runs. Update steps the timer at 3 per second through the menu's
 * ButtonEasing curve to get alpha, and deactivates the hierarchy when a hide reaches 0.
 */
using UnityEngine;

public class PopupElement : MonoBehaviour 
{

	Color color_org;
	Vector3 scale_org;
	bool showing;
	bool hiding;
	float timer;
	Renderer[] renderers;
	
	void Start() 
	{
		renderers = gameObject.GetComponentsInChildren<Renderer>(true);
		
		scale_org = transform.localScale;
		if(renderer)
		{
			color_org = renderer.material.color;
		}
		else
		{
			color_org = Color.white;
		}
		gameObject.SetActiveRecursively(false);
		SetAlpha(0);
	}
	
	void Update() 
	{
		if(showing)
		{
			// The frame that clears showing still applies the curve, so the last alpha is sampled
			// at a timer of 1 or just above.
			if(timer >= 1)
				showing = false;
			
			float val = (PrintShopMenu.instance ? PrintShopMenu.instance.ButtonEasing : PrintShopMenuWEB.instance.ButtonEasing).Evaluate(timer);
			SetAlpha(val);
			
			timer += Time.deltaTime*3;
		}
		
		if(hiding)
		{
			if(timer <= 0)
			{
				hiding = false;
				gameObject.SetActiveRecursively(false);
			}
			
			float val = (PrintShopMenu.instance ? PrintShopMenu.instance.ButtonEasing : PrintShopMenuWEB.instance.ButtonEasing).Evaluate(timer);
			SetAlpha(val);
			
			timer -= Time.deltaTime*3;
		}
	}
	
	public void Show()
	{
		if(!showing)
		{
			timer = 0;
			showing = true;
			hiding = false;
		}

	}
	
	public void Hide()
	{
		if(!hiding)
		{
			timer = 1;
			hiding = true;
			showing = false;
		}
	}
	
	public void Move(Vector3 pos)
	{
		transform.position = pos;
	}
	
	void SetAlpha(float a)
	{
		Color c = color_org;
		c.a*=a;
		for(int i=0; i<renderers.Length; i++)
		{
			if(renderers[i].name != "flashicon print")
				renderers[i].material.SetColor("_Color", c);
		}
	}
	
}
