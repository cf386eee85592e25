/*
 * Moves its object up or down at speed units per second and reverses every duration seconds.
 * SetState picks the starting direction.
 */
using UnityEngine;

public class Publics : ToggleBehaviour {
	private enum ConfetiState { Up, Down }
	private ConfetiState state;
	
	private float currentDuration;
	private float duration = 0.5f;
	
	private float speed = 2.5f;
	
	protected override void OnAppear() {
		
	}
	
	protected override void OnCyclic() {
		// currentDuration starts at zero, so the first cycle flips the direction chosen by
		// SetState before any movement.
		if(currentDuration > 0f) {
			currentDuration -= Time.deltaTime;
		} else {
			switch(state) {
			case ConfetiState.Up:
				state = ConfetiState.Down;
				break;
			case ConfetiState.Down:
				state = ConfetiState.Up;
				break;
			}
			
			currentDuration = duration;
		}
		
		Vector3 position = transform.position;
		
		switch(state) {
		case ConfetiState.Up:
			position.y += Time.deltaTime * speed;
			break;
		case ConfetiState.Down:
			position.y -= Time.deltaTime * speed;
			break;
		}
		
		transform.position = position;
	}
	
	protected override void OnDisappear () {
		
	}

	public void SetState() {
		// A draw in [0, 3) below 1.5 gives Up and anything else gives Down, an even split.
		float state = Random.Range(0f, 3f);

		this.state = ConfetiState.Up;
		if(state >= 1.5f) {
			this.state = ConfetiState.Down;
		}
	}
}
