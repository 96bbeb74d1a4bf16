/*
 * Runs one round of the game: once GAME_STARTS becomes true, Update spawns a wagon and feeds balls
 * in through Inst_Balls, prunes fallen balls from the list, and lets Check_GO poll for game over.
 * Score, level, ball speed and the spawn slot are statics that other scripts change, so Start and
 * Reset put them back to their first values. A restart, from either button, only raises RESTART;
 * Update then stops all coroutines and runs Reset, which clears the scene and starts the next
 * round after a second. Best level and points are kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ball{

	public GameObject obj;
	public Ball(GameObject obj){
		this.obj = obj;
	}

}

public class GameEngine : MonoBehaviour {

	public GameObject ball;
	public GameObject vagon;
	public static Vector3 startPozBall;
	private bool startRemoveBallsFromList;
	private Vector3 camPoz;
	public static bool GAME_STARTS;
	public static bool RESTART;
	private bool initOnce;
	private bool showWindowRestart;
	public GUIStyle restartStyle;
	public GUIStyle restartStyle1;
	public GUIStyle backStyle;
	public GUIStyle fontStyle;
	public static int LEVEL;
	public static int POINTS;
	private List<Ball> Balls = new List<Ball>();
	private Rect restartRect = new Rect(Screen.width * 0.13f, Screen.height * 0.85f, Screen.width * 0.1f, Screen.height * 0.15f);
	private Rect levelRect = new Rect(Screen.width * 0.22f, Screen.height * 0.9f, Screen.width * 0.2f, Screen.height * 0.1f);
	private Rect pointsRect = new Rect(Screen.width * 0.29f, Screen.height * 0.88f, Screen.width * 0.2f, Screen.height * 0.1f);
	private Rect restartRect1 = new Rect(Screen.width * 0.3f, Screen.height * 0.2f, Screen.width * 0.4f, Screen.height * 0.15f);
	private Rect pointsRect1 = new Rect(Screen.width * 0.3f, Screen.height * 0.547f, Screen.width * 0.4f, Screen.height * 0.15f);
	private Rect backRect = new Rect(Screen.width * 0.3f, Screen.height * 0.37f, Screen.width * 0.4f, Screen.height * 0.15f);
	private Rect levelMAXRect = new Rect(Screen.width * 0.52f, Screen.height * 0.9f, Screen.width * 0.2f, Screen.height * 0.1f);
	private Rect pointsMAXRect = new Rect(Screen.width * 0.57f, Screen.height * 0.88f, Screen.width * 0.2f, Screen.height * 0.1f);

	private int NrBalls = 100;

	public static float speed = 1.5f;
	public static float pozX = -4f;

	void Start(){
		fontStyle.fontSize = (int)((Screen.width / 980f) * 55);
		// On the first run, creates the best-score keys with zero so later reads and comparisons
		// start from a known value.
		if (PlayerPrefs.GetInt("FirstTime",0) == 0){
			PlayerPrefs.SetInt("LEVELMAX", 0);
			PlayerPrefs.SetInt("POINTSMAX", 0);
			PlayerPrefs.SetInt("FirstTime", 1);
		}
		camPoz = new Vector3(-1.7f, 15, -7.8f);
		startPozBall = ball.transform.position;
		speed = 1.5f;
		pozX = -4f;
		LEVEL = 0;
		POINTS = 0;
	}

	/// <summary>
	/// Points per scored ball grow with the level: for example level 5 adds 30, and level 21 or
	/// higher adds 240.
	/// </summary>
	public static void Grow_Points(){
		if (LEVEL <= 2){
			POINTS += 10;
		}
		else if (LEVEL <= 6){
			POINTS += 30;
		}
		else if (LEVEL <= 10){
			POINTS += 60;
		}
		else if (LEVEL <= 14){
			POINTS += 120;
		}
		else if (LEVEL <= 20){
			POINTS += 180;
		}
		else{
			POINTS += 240;
		}
	}
	
	/// <summary>
	/// Spawns NrBalls balls in rows starting at x = -4 and stepping 0.7 right; once the step passes
	/// 3.5 it waits 0.1 s and restarts the row, so each batch can drop before the next lands on it.
	/// </summary>
	private IEnumerator Inst_Balls(){
		float j = 0;
		for (int i = 0; i < NrBalls; i++){
			GameObject bObj = Instantiate(ball, 
			                              new Vector3(j-4, ball.transform.position.y, ball.transform.position.z), 
			                              ball.transform.rotation) as GameObject;		
			Balls.Add(new Ball(bObj));
			j += 0.7f;
			if (j > 3.5){
				yield return new WaitForSeconds(0.1f);
				j = 0;
			}		
		}
		yield return 1;
	}

	private void Remove_Useless_Balls(){
		List<int> lstUseless = new List<int>();
		for (int i = 0; i < Balls.Count; i++){
			if (Balls[i].obj != null){
				if (Balls[i].obj.transform.position.y < 0){
					lstUseless.Add(i);
				}
			}
		}
		// Removes from the back so the indices still to be removed are not shifted by earlier
		// removals.
		for (int i = lstUseless.Count - 1; i >= 0; i--){
			if (lstUseless[i] < Balls.Count){
				Balls.RemoveAt(lstUseless[i]);
			}
		}
	}

	/// <summary>
	/// Game over needs two checks two seconds apart that both find no ball above y 8.5; otherwise,
	/// and also after ending the round, the coroutine starts a fresh copy of itself, so only
	/// StopAllCoroutines ends the chain.
	/// </summary>
	private IEnumerator Check_GO(){
		yield return new WaitForSeconds(2);
		if (Check_Game_Over()){
			yield return new WaitForSeconds(2);
			if (Check_Game_Over()){
				if (PlayerPrefs.GetInt("LEVELMAX") < LEVEL){
					PlayerPrefs.SetInt("LEVELMAX", LEVEL);
				}
				if (PlayerPrefs.GetInt("POINTSMAX") < POINTS){
					PlayerPrefs.SetInt("POINTSMAX", POINTS);
				}
				showWindowRestart = true;
				GAME_STARTS = false;
				yield return 1;
			}
		}
		StartCoroutine(Check_GO());
	}

	private bool Check_Game_Over(){
		foreach(Ball b in Balls){
			if (b.obj.transform.position.y > 8.5){
				return false;
			}
		}
		return true;
	}

	private void Remove_Balls(){
		// Pruning starts only after all NrBalls balls are in the list and stays on until Reset, so
		// the count check does not keep firing as the list shrinks.
		if (Balls.Count == NrBalls){
			startRemoveBallsFromList = true;
		}
		if (startRemoveBallsFromList){
			Remove_Useless_Balls();
		}
	}

	private IEnumerator Reset(){
		speed = 1.5f;
		pozX = -4f;
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Vagon")){
			Destroy(obj);
		}
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("ball")){
			Destroy(obj);
		}
		Balls.Clear();
		yield return new WaitForSeconds(1);
		startRemoveBallsFromList = false;
		GAME_STARTS = true;
		initOnce = false;
		LEVEL = 0;
		POINTS = 0;
	}

	void OnGUI(){
		if (GAME_STARTS){
			if (GUI.Button(restartRect, string.Empty, restartStyle)){
				GAME_STARTS = false;
				RESTART = true;
			}
			GUI.Label(pointsRect, "Points:" + POINTS, fontStyle);
			GUI.Label(pointsMAXRect, "Best :" + PlayerPrefs.GetInt("POINTSMAX"), fontStyle);
		}
		if (showWindowRestart){
			if (GUI.Button(restartRect1, string.Empty, restartStyle1)){
				showWindowRestart = false;
				RESTART = true;
			}
			if (GUI.Button(backRect, string.Empty, backStyle)){
				Application.LoadLevel("Game");
			}
			GUI.Label(pointsRect1, "Best : " + PlayerPrefs.GetInt("POINTSMAX"), fontStyle);
		}
	}

	void Update () {

		Remove_Balls();
		if (RESTART){
			StopAllCoroutines();
			StartCoroutine(Reset());
			RESTART = false;
		}

		if (GAME_STARTS && !initOnce){
			initOnce = true;
			Instantiate(vagon);
			StartCoroutine(Inst_Balls());
			StartCoroutine(Check_GO());
		}
	}

}
