/*
 * Animates a height ruler beside the model: lines, a facing label and a fading shadow. Show must
 * come first: it resets the line, measures the model from SkinnedMesh bounds and starts the
 * fade-in. ChangeHeight then rescales the target. Update eases the height and the fade 10% per
 * frame toward their targets and turns the label toward the main camera.
 */
using UnityEngine;

public class Linijka : MonoBehaviour 
{
	public GameObject Cien;
	public GameObject TextPivot;
	public TextMesh Text;
	public LineRenderer LineH;
	public LineRenderer LineV;
	public GameObject Tabliczka;
	public Renderer TabliczkaRenderer;
	
	float model_height;
	float height;
	float height_target;
	float base_height;
	float height_text_set;
	float cien_val; 
	float cien_val_target;
	float cien_alpha;
	
	void Start()
	{
		// Keeps the shadow material's own alpha so fades scale it by 0..1 instead of replacing it.
		cien_alpha = Cien.renderer.material.GetColor("_Color").a; 
		
		cien_val = 0; 
		cien_val_target = cien_val;
		height = 0;
		height_target = 0;
		
		SetCienAlpha(0);
		LineH.renderer.enabled = false;
		LineV.renderer.enabled = false;
	}
	
	void Update()
	{
		// Once within 0.01 of the target, the lerp and transform writes stop until a new target is
		// set.
		if(Mathf.Abs(height - height_target) > 0.01f)
		{
			height = Mathf.Lerp(height, height_target, 0.1f);
			LineH.SetPosition(1, new Vector3(0,height,0));
			LineV.transform.localPosition = new Vector3(0,height,0);
			Tabliczka.transform.localPosition = new Vector3(0,height,0);
		}
		

		
		if(Mathf.Abs(cien_val - cien_val_target) > 0.01f)
		{
			cien_val = Mathf.Lerp(cien_val, cien_val_target, 0.1f);
			SetCienAlpha(cien_val);
		}
		
		Vector3 dir = (Camera.main.transform.position - Tabliczka.transform.position);
		Tabliczka.transform.LookAt(Camera.main.transform.position);
	}
	
	void UpdateHeightText()
	{
		// The label shows base_height times the chosen factor; e.g. Show(0.5) gives base 5.5, so
		// ChangeHeight(2) shows "11 cm / 4 \"" (11 × 0.3937 ≈ 4.33).
		float val1 = base_height*height_text_set;
		float val2 = val1*0.39370078f;
	
		Text.text = val1.ToString("0")+" cm / "+ val2.ToString("0")+ " \"";
	}
	
	public void ChangeHeight(float new_height)
	{
		height_text_set = new_height;
		height_target = height_text_set*model_height;
		UpdateHeightText();
	}
	
	public void Show(float new_height)
	{
		LineH.SetPosition(1, Vector3.zero);
		LineH.renderer.enabled = true;
		LineV.renderer.enabled = true;
		
		base_height = Mathf.Lerp(1,10, new_height);
		height_text_set = 1;
		model_height = SkinnedMesh.instance.bounds.max.y-0.13f;
		
		height = 0;
		height_target = height_text_set*model_height;
		UpdateHeightText();
		
		cien_val_target = 1;	
	}
	
	private void SetCienAlpha(float a)
	{
		
		Color c = Color.white;
		c.a = a*cien_alpha;
		Cien.renderer.material.SetColor("_Color", c);
		
		c = Color.white;
		c.a = a*cien_alpha;
		TabliczkaRenderer.material.SetColor("_Color", c);	
		
		// sharedMaterial is changed, so every renderer using that material gets this tint.
		LineH.sharedMaterial.SetColor("_TintColor", c);
		
		c = Color.black;
		c.a = a*cien_alpha;	
		Text.renderer.material.SetColor("_Color", c);	
	}
}
