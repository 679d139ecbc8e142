/*
 * Disables this object and its children when the save is a demo.
 */
using UnityEngine;

public class Ornaments : MonoBehaviour {
	void Start () {
		if(SaveGame.instance && SaveGame.instance.Demo){
			gameObject.SetActiveRecursively(false);
		}
		
	}

}
