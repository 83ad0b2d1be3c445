using UnityEngine;

/**
* 	Controls the animations of the snake, for example, idle, flicking, jumping.
*
*/
public class SnakeAnimationController : MonoBehaviour {
	/**
	* 	Base initialization.
	*
	*/
	public void Start () {
		// Looping keeps "Action" running once started. Stop clears anything that was playing at
		// start.
		animation.wrapMode = WrapMode.Loop;
		animation.Stop();
	}

	/**
	* 	Base update.
	*
	*/
	public void Update () {
		// Calling CrossFade every frame while "Action" is already playing keeps that clip active.
		animation.CrossFade("Action");
	}
}
