/*
 * Drives the start menu and the sound and music switches. The menu buttons show only while
 * MoveCamera.checkOnce is true and Start has not been pressed; pressing Start clears checkOnce,
 * which makes MoveCamera fly the camera in. The sound flag is static so ColliderObj can read it,
 * while the music flag only mutes the main camera's AudioSource. Update writes both flags to
 * PlayerPrefs every frame, and Start reads them back, seeding sound on and music off on the very
 * first run.
 */
using UnityEngine;

public class MenuEngine : MonoBehaviour {

	private bool startWasPress;
	public GUIStyle audioStyle;
	public GUIStyle musicStyle;
	public GUIStyle startStyle;
	public GUIStyle exitStyle;
	public Texture2D audioOff;
	public Texture2D musicOff;
	public Texture2D audioOn;
	public Texture2D musicOn;
	public static bool audioStatement;
	private bool musicStatement;
	private AudioSource audioSource;

	private Rect startRect = new Rect(Screen.width * 0.3f, Screen.height * 0.2f, Screen.width * 0.4f, Screen.height * 0.15f);
	private Rect exitRect = new Rect(Screen.width * 0.3f, Screen.height * 0.37f, Screen.width * 0.4f, Screen.height * 0.15f);
	private Rect audioRect = new Rect(Screen.width * 0.3f, Screen.height * 0.54f, Screen.width * 0.18f, Screen.height * 0.25f);
	private Rect musicRect = new Rect(Screen.width * 0.52f, Screen.height * 0.54f, Screen.width * 0.18f, Screen.height * 0.25f);

	// Use this for initialization
	void Start () {
		audioSource = Camera.main.audio;
		// Music playback starts 16 seconds into the clip.
		audioSource.time = 16f;
		if (PlayerPrefs.GetInt("FirstTimeMA",0) == 0){
			PlayerPrefs.SetInt("AudioStatement", 1);
			PlayerPrefs.SetInt("MusicStatement", 0);
			PlayerPrefs.SetInt("FirstTimeMA", 1);
			audioStatement = true;
			musicStatement = false;
		}
		else{
			if (PlayerPrefs.GetInt("AudioStatement") == 1){
				audioStatement = true;
			}
			else{
				audioStatement = false;
			}
			if (PlayerPrefs.GetInt("MusicStatement") == 1){
				musicStatement = true;
			}
			else{
				musicStatement = false;
			}
		}
	}

	void OnGUI(){
		if (MoveCamera.checkOnce && !startWasPress){
			if (GUI.Button(startRect, string.Empty, startStyle)){
				startWasPress = true;
				MoveCamera.checkOnce = false;
			}
			if (GUI.Button(exitRect, string.Empty, exitStyle)){
				Application.Quit();
			}
			if (GUI.Button(audioRect, string.Empty, audioStyle)){
				audioStatement = !audioStatement;
			}
			if (GUI.Button(musicRect, string.Empty, musicStyle)){
				musicStatement = !musicStatement;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Button textures follow the flags here rather than in OnGUI, so a toggle shows its new
		// state on the next frame.
		if (audioStatement){
			audioStyle.normal.background = audioOn;
			PlayerPrefs.SetInt("AudioStatement", 1);
		}
		else{
			audioStyle.normal.background = audioOff;
			PlayerPrefs.SetInt("AudioStatement", 0);
		}
		if (musicStatement){
			audioSource.mute = false;
			musicStyle.normal.background = musicOn;
			PlayerPrefs.SetInt("MusicStatement", 1);
		}
		else{
			audioSource.mute = true;
			musicStyle.normal.background = musicOff;
			PlayerPrefs.SetInt("MusicStatement", 0);
		}
	}
}
