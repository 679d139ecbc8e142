/*
 * Animates the Dots as a progress indicator. Once Show is received, every 0.5 s one dot's target
 * alpha drops to 0.1 in turn while the others return to 1. Every frame, each dot's alpha eases 10%
 * toward its target.
 */
using UnityEngine;

public class PrintUploadProgress : MonoBehaviour {
	public GameObject[] Dots;
	bool running = false;
	int cycle;
	float timer;

	// Use this for initialization
	void Start () {
		cycle = 0;
		alphas = new float[Dots.Length];
		alphas_target = new float[Dots.Length];
		for(int i=0; i!=alphas.Length; i++){
			alphas[i] = 1;
			alphas_target[i] = 1;
		}

		UpdateColors();
	}
	
	// Update is called once per frame
	void Update () {
		if(running){
			timer -= Time.deltaTime;
			if(timer <= 0){
				timer = 0.5f;
				cycle++;
				// cycle runs from 0 to 4, so with fewer than five dots some steps dim none, and
				// dots past index 4 never dim.
				cycle = cycle%5;
				UpdateDots();
			}
			UpdateColors();
		}
	}

	float[] alphas;
	float[] alphas_target;
	void UpdateColors(){
		for(int i=0; i!=Dots.Length; i++){
			alphas[i] = Mathf.Lerp(alphas[i], alphas_target[i], 0.1f);
			Color c = Color.white;
			c.a = alphas[i];
			Dots[i].renderer.material.SetColor("_Color", c);
		}
	}

	void UpdateDots(){
		for(int i=0; i!=Dots.Length; i++){
			if(i == cycle){
				alphas_target[i] = 0.1f;
			}else{
				alphas_target[i] = 1.0f;
			}
		}
	}

	void Show(){
		running  = true;
		timer = 0.5f;
		cycle = 0;
	}
}
