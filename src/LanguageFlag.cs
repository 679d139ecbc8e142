/*
 * Shows the chosen language's flag by copying _MainTex from the Flags entry at that index onto
 * this object's material.
 */
using UnityEngine;
using System;

public partial class LanguageFlag : MonoBehaviour {
	public FastGUITextureC[] Flags;
	
	private FastGUITextureC flag;
	private int new_flag;
	
	void Start(){
		flag = GetComponent<FastGUITextureC>();
		ChangeFlag(TextManager.selected_language_id);
	}

	public void ChangeFlag(int id){
		new_flag = id;
		flag.renderer.material.SetTexture("_MainTex", Flags[new_flag].renderer.material.GetTexture("_MainTex"));
	}
}
