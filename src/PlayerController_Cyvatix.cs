/*
 * Moves the character along world axes from the keyboard: W/Up moves along +x, S/Down along -x,
 * A/Left along +z and D/Right along -z. Only one direction applies per frame, in that priority
 * order, at speed units per second through the CharacterController. The character then faces its
 * actual displacement since the last frame.
 */
using UnityEngine;

public class PlayerController_Cyvatix : MonoBehaviour {

	private float vel;
	private CharacterController controller;
	private float speed = 10;
	Vector3 lastPos = Vector3.zero;

	float GetVelocity()
	{
		return vel;
	}

	// Use this for initialization
	void Start () 
	{
		controller = GetComponent<CharacterController> ();
		vel = speed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// vel reads speed while a movement key is held and is set to 0 below when none is.
		vel = speed;
		
		if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow)) {
			controller.Move (new Vector3 (speed * Time.deltaTime, 0,0));
		}
		else if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow)) {
			controller.Move (new Vector3 (-speed * Time.deltaTime, 0, 0));
		}
		else if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow)) {
			controller.Move (new Vector3 (0, 0, speed * Time.deltaTime));
		}
		else if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow)) 
		{
			controller.Move (new Vector3 (0, 0, -speed * Time.deltaTime));
		}
		else {
			vel = 0;
		}
		// orient towards the direction of movement while the player is moving
		if (this.transform.position != lastPos)
			transform.rotation = Quaternion.LookRotation (this.transform.position - lastPos);
		// lastPos is stored after turning, so the next frame's comparison covers only that frame's
		// movement.
		lastPos = this.transform.position;
	}
}
