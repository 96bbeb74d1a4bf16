/*
 * Slides the cover object to finishPoz while the player presses on the large screen area and back
 * to its starting local position on release, snapping it closed whenever the game is not running.
 */
using UnityEngine;

public class Open : MonoBehaviour {

	public GameObject capac;
	private Vector3 finishPoz;
	private Vector3 startPoz;
	private bool open;
	private bool close;
	public GUIStyle buttonStyle;
	private Rect buttonRect = new Rect(0 , Screen.height * 0.1f, Screen.width, Screen.height * 0.7f);

	// Use this for initialization
	void Start () {
		startPoz = capac.transform.localPosition;
		finishPoz = new Vector3(-1.3f, 0, 0);
	}

	private void Tranz(Vector3 fPoz){
		capac.transform.localPosition = Vector3.MoveTowards(capac.transform.localPosition, fPoz, 10 * Time.deltaTime);
		if (capac.transform.localPosition == fPoz){
			if (open){
				open = close;
			}
			else{
				close = true;
			}
		}
	}

	private void Open_Close_Cover(){
		if (open){
			Tranz(finishPoz);
		}
		if (close){
			Tranz(startPoz);
		}
	}

	void OnGUI(){
		if (GameEngine.GAME_STARTS){
			// The press is caught from the raw MouseDown event because GUI.Button reports true
			// only on release, which closes the cover.
			if (Event.current.type == EventType.MouseDown && buttonRect.Contains(Event.current.mousePosition)){
				open = true;
				close = false;
			}
			if (GUI.Button(buttonRect, string.Empty,buttonStyle)){
				open = false;
				close = true;
			}
			Open_Close_Cover();
		}
		else{
			capac.transform.localPosition = startPoz;
		}
	}

}
