/*
 * Keeps the camera at the midpoint between the player and the enemy, held inside a rectangle given
 * by clamp, and plays a shake animation on vibrate events. While shown it subscribes to game state
 * and vibrate events, and it moves back to (0, 0, -10) on appear and whenever the state becomes
 * Play or Clear. Follow then repositions it on every cycle.
 */
using UnityEngine;

public class MainCamera : ToggleBehaviour
{
	private Camera mCamera;
	private Animator mAnimator;
	[SerializeField] private Vector2 clamp;

	/// <summary>
	/// Looks up the Animator on first use and caches it. It stays null when none is attached, which
	/// OnVibrate checks before playing.
	/// </summary>
	private Animator Animator { get { if (mAnimator == null && GetComponent<Animator>()) mAnimator = GetComponent<Animator>(); return mAnimator; } }
	#region Override functions
	protected override void OnAppear()
	{
		Init();
		Eventon<GameState>.EventStatic += OnGameState;
		Eventon<VibrateEvent>.EventStatic += OnVibrate;
	}

	protected override void OnCyclic()
	{
		Follow();
	}

	protected override void OnDisappear()
	{
		Eventon<GameState>.EventStatic -= OnGameState;
		Eventon<VibrateEvent>.EventStatic -= OnVibrate;
	}
	#endregion

	#region Dynamic listener
	private void OnVibrate(VibrateEvent param)
	{
		if (!Animator.IsNull()) Animator.Play("anim_vibrate");
	}
	private void OnGameState(GameState param)
	{
		if(param.Equals(GameState.Play) || param.Equals(GameState.Clear))
		{
			Init();
		}
	}
	#endregion

	#region Built-in funtions
	private void Init()
	{
		transform.position = new Vector3(0, 0, -10);
	}

	private void Follow()
	{
		if (Singleton<GameManager>.Instance.IsNull()) return;
		GameManager inst = Singleton<GameManager>.Instance;
		GameObject player = inst.GetPlayer();
		GameObject enemy = inst.GetEnemy();
		if (player != null && enemy != null)
		{
			// Example: player at (2, 0) and enemy at (6, 4) give a difference of (4, 4), halved to
			// (2, 2), so the camera goes to (4, 2) and keeps its z.
			Vector2 fixedDistance = (Vector2)(enemy.transform.position - player.transform.position);
			Vector2 distance = new Vector2(fixedDistance.x / 2, fixedDistance.y / 2);
			transform.position = new Vector3(player.transform.position.x + distance.x, player.transform.position.y + distance.y, transform.position.z);
		}
		// The clamp runs even when the player or enemy is missing. With clamp (3, 5), an x of 4
		// becomes 3, and z is forced back to -10 every cycle.
		transform.position = new Vector3(Mathf.Clamp(transform.position.x, -clamp.x, clamp.x), Mathf.Clamp(transform.position.y, -clamp.y, clamp.y), -10);
	}
	#endregion
}
