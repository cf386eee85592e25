/*
 * Turns each direct child of publicser into a bobbing Publics, adding the component where it is
 * missing and randomizing its direction. While subscribed, it returns its own pooled object when
 * the game state becomes None or Clear.
 */
using UnityEngine;

public class Area : ToggleBehaviour {
	[SerializeField]
	private Transform publicser;

	protected override void OnAppear() {
		for(int i = 0; i < publicser.childCount; i++) {
			if(!publicser.GetChild(i).GetComponent<Publics>()) {
				publicser.GetChild(i).gameObject.AddComponent<Publics>();
			}
			
			publicser.GetChild(i).GetComponent<Publics>().SetState();
		}

		Eventon<GameState>.EventStatic += OnGameState;
	}
	
	protected override void OnCyclic() {}
	
	protected override void OnDisappear() {
		Eventon<GameState>.EventStatic -= OnGameState;
	}
	
	private void OnGameState(GameState param) {
		if(param.Equals(GameState.None) || param.Equals(GameState.Clear)) {
			if(!GetComponent<ObjectPooling>()) {
				return;
			}
			
			GetComponent<ObjectPooling>().Return();
		}
	}
}
