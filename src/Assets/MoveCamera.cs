/*
 * Moves the camera from the menu into play and turns it during play. While the game runs, holding
 * an arrow button rotates it around the vertical axis at 50 degrees per second.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour {

	public GUIStyle leftStyle;
	public GUIStyle rightStyle;
	public static bool checkOnce = true;
	private Rect arrowRightRect = new Rect(Screen.width * 0.9f, Screen.height * 0.85f, Screen.width * 0.1f, Screen.height * 0.15f);
	private Rect arrowLeftRect = new Rect(Screen.width * 0.0f, Screen.height * 0.85f, Screen.width * 0.1f, Screen.height * 0.15f);
	private int speed = 50;
	private Vector3 camPoz = new Vector3(-1.7f, 15, -0.7475548f);


	void OnGUI(){
		if (GameEngine.GAME_STARTS){
			if (GUI.RepeatButton(arrowRightRect, string.Empty, rightStyle)){
				transform.Rotate(Vector3.up * (-speed) * Time.deltaTime);
			}
	
			if (GUI.RepeatButton(arrowLeftRect, string.Empty, leftStyle)){
				transform.Rotate(Vector3.up * (speed) * Time.deltaTime);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// checkOnce false means the menu's Start was pressed; on reaching camPoz the game starts
		// and the menu water object is removed.
		if (!checkOnce){
			if (transform.position != camPoz){
				transform.position = Vector3.MoveTowards(transform.position, camPoz, 10 * Time.deltaTime);
			}
			else{
				checkOnce = true;
				GameEngine.GAME_STARTS = true;
				Destroy(GameObject.Find("WaterMenu"));
			}
		}
	}
}
