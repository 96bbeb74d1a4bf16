/*
 * Moves a wagon toward a fixed end point, spinning its wheels and tinting it by level. Each wagon
 * clones itself once at its start position when it passes x 6.5 and is destroyed at the end point,
 * so wagons follow one another.
 */
using UnityEngine;

public class Run : MonoBehaviour {

	private Vector3 finishPoz;
	private Vector3 startPoz;
	public GameObject wheel1;
	public GameObject wheel2;
	private float speed;
	private bool instOnce;
	public GameObject objRender;
	public Color[] colors;


	void Start () {
		// Each new wagon, clones included, raises the level and leaves the next wagon 0.2 faster;
		// this one keeps the speed read before the increase.
		GameEngine.LEVEL += 1;
		speed = GameEngine.speed;
		GameEngine.speed += 0.2f;
		finishPoz = new Vector3(3.798514f, 7.765741f, 4.025163f);
		startPoz = transform.position;
		Set_Color(GameEngine.LEVEL);
	}

	private void Set_Color_Vag(Color color){
		// Assumes at least three materials on the renderer.
		objRender.transform.renderer.materials[0].color = color;
		objRender.transform.renderer.materials[1].color = color;
		objRender.transform.renderer.materials[2].color = color;
	}

	private void Set_Color(int level){
		// Levels up to 2 keep the model's own colours; higher tiers need five entries in colors.
		if (level <= 2){
			return;
		}
		else if (level <= 6){
			Set_Color_Vag(colors[0]);
		}
		else if (level <= 10){
			Set_Color_Vag(colors[1]);
		}
		else if (level <= 14){
			Set_Color_Vag(colors[2]);
		}
		else if (level <= 20){
			Set_Color_Vag(colors[3]);
		}
		else{
			Set_Color_Vag(colors[4]);
		}

	}

	private void WheelRotate(int speed){
		float bX = wheel1.transform.rotation.x;
		float bY = wheel1.transform.rotation.y;
		float bZ = wheel1.transform.rotation.z + speed;
		wheel1.transform.Rotate(new Vector3(bX, bY, bZ));
		wheel2.transform.Rotate(new Vector3(bX, bY, bZ));
	}

	private void RUN(){
		WheelRotate(5);
		transform.position = Vector3.MoveTowards(transform.position, 
		                                         finishPoz, speed* Time.deltaTime);
			if (transform.position == finishPoz){
				Destroy(this.gameObject);
			}
			if (transform.position.x < 6.5f && !instOnce){
				instOnce = true;
				Instantiate(this.gameObject, startPoz, transform.rotation);
			}
	}

	// Update is called once per frame
	void Update () {
		if (GameEngine.GAME_STARTS){
			RUN();
		}
	}
}
