/*
 * Loads the scene named "Main2" as soon as this object starts.
 */
using UnityEngine;

public class Transition : MonoBehaviour {
	AsyncOperation asyncOperation;

 	void Start(){
 		Application.LoadLevel("Main2");
	}
}
