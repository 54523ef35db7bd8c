/*
 * Forwards presses to the set IEventConfig as OnRelease(taparea), skipping them when no config is
 * set or taparea is 88.
 */
using UnityEngine;

public class Tap:MonoBehaviour {
	public int			taparea;
	private	IEventConfig _cofig;
	
	private bool isClicked;
	
	void Start(){
	}
	void Update(){
	}
	public void OnPress(bool press){
		if (press){
			if (taparea != 88 && _cofig != null){
				_cofig.OnRelease(taparea);
			}
		}
	}
	public void OnRelease(){
	}
	
	public void SetEventConfig(IEventConfig config) {
		_cofig = config;
	}
}
