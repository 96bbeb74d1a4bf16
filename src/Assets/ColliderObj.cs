/*
 * Reacts to a ball's collisions: on "Mesh7" it only plays the sound, and on "Collider" it also
 * recolours and scores the ball and returns it to its start position.
 */
using UnityEngine;

public class ColliderObj : MonoBehaviour {
	private bool Once;	
	public Color[] colors;
	public AudioSource song;

	private void Set_Color_Ball(int level){
		if (level <= 2){
		}
		else if (level <= 6){
			renderer.material.color = colors[0];
		}
		else if (level <= 10){
			renderer.material.color = colors[1];
		}
		else if (level <= 14){
			renderer.material.color = colors[2];
		}
		else if (level <= 20){
			renderer.material.color = colors[3];
		}
		else{
			renderer.material.color =  colors[4];
		}
		
	}

	void OnCollisionEnter(Collision col){

		if (col.gameObject.name == "Mesh7" && MenuEngine.audioStatement){
			song.Play();
		}

		if (col.gameObject.name == "Collider"){
			if (MenuEngine.audioStatement){
				song.Play();
			}
			Vector3 pozBall = GameEngine.startPozBall;
			Set_Color_Ball(GameEngine.LEVEL);
			GameEngine.Grow_Points();
			pozBall.x = GameEngine.pozX;
			// Slots step right by 0.7 from -4 and wrap back to -4 once past -0.5, so returned
			// balls spread along a row.
			GameEngine.pozX += 0.7f;
			if (GameEngine.pozX > -0.5f){
				GameEngine.pozX = -4f;
			}
			transform.position = pozBall;
		}
	}

	void Update () {
		if (transform.position.y < -100 && !Once){
			Once = true;
		}

	}
}
