/*
 * Virtual joystick used during Play. A press moves the base and stick to the touch point. Holding
 * drags the handle, turns the looker toward it and records the direction from base to finger,
 * which GetDirection returns. Release resets the stick and hides the looker. A game state of Play
 * or Clear also resets it to root.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickDrager : ToggleBehaviour
{
	private Vector2 direction;
	[SerializeField] private Transform root;
	[SerializeField] private Image stick;
	[SerializeField] private Image handle;
	[SerializeField] private Image looker;
	[SerializeField] private Image stickCLamp;
	[SerializeField] private LayerMask clampLayer;

	#region Override functions
	protected override void OnAppear()
	{
		Eventon<GameState>.EventStatic += OnGameState;
	}

	protected override void OnCyclic()
	{
		GameManager inst = Singleton<GameManager>.Instance;
		UIManager uI = UIManager.Instance;
		// Input is ignored while UIManager has more than one child, outside the Play state, or
		// when any image reference is unset.
		if (uI.transform.childCount > 1 || inst == null || !inst.GetState().Equals(GameState.Play) || stick == null || handle == null || looker == null || stickCLamp == null)
			return;
		if (Input.GetMouseButtonDown(0))
		{
			// The Vector2 conversion drops the world z, so the base sits at z 0.
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 position = new Vector2(mousePosition.x, mousePosition.y);
			transform.position = position;
			stick.transform.position = position;
			// Every new press closes the gameplay tutorial.
			Dialog<UIGameplay>.Instance.CloseTutorial();
			return;
		}
		if (Input.GetMouseButton(0))
		{
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 position = new Vector2(mousePosition.x, mousePosition.y);
			// Overlap is tested where the finger is, the position the handle moves to.
			bool isClamp = Physics2D.OverlapCircle(position, 0.01f, clampLayer);
			handle.transform.position = position;

			// The direction is taken before any snap back, so it keeps the finger's full offset.
			// With the base at (0, 0) and the finger at (3, 4), it is (3, 4) even if the handle
			// then snaps.
			direction = handle.transform.position - transform.position;
			looker.gameObject.SetActive(true);
			looker.transform.up = new Vector2(direction.x, direction.y);
			if (!isClamp)
			{
				// When the finger is off the clamp layer, the handle is drawn at stickCLamp's
				// position instead.
				handle.transform.position = stickCLamp.transform.position;
			}
			// All three images are flattened to z 0 after each move.
			stick.transform.position = new Vector3(stick.transform.position.x, stick.transform.position.y, 0);
			handle.transform.position = new Vector3(handle.transform.position.x, handle.transform.position.y, 0);
			looker.transform.position = new Vector3(looker.transform.position.x, looker.transform.position.y, 0);
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			OnIgnore();
		}
	}

	protected override void OnDisappear()
	{
		Eventon<GameState>.EventStatic -= OnGameState;
	}
	#endregion

	#region Dynamic listener
	private void OnGameState(GameState param)
	{
		if(param.Equals(GameState.Play) || param.Equals(GameState.Clear))
		{
			Reset();
		}
	}
	#endregion

	#region Built-in functions
	private void Reset()
	{
		direction = Vector2.zero;
		// The base returns to root, then the stick, handle and looker are placed on it at z 0.
		if (root != null)
			transform.position = root.position;
		if (stick != null)
		{
			stick.transform.position = Vector3.zero;
			stick.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		}
		if (handle != null)
		{
			handle.transform.position = Vector3.zero;
			handle.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		}
		if (looker != null)
		{
			looker.transform.rotation = Quaternion.identity;
			looker.transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		}
	}

	public void OnIgnore()
	{
		Reset();
		// Reset has set direction to zero, so after release GetDirection returns zero until the
		// next drag.
		looker.transform.rotation = Quaternion.identity;
		looker.gameObject.SetActive(false);
	}

	/// <summary>
	/// The stored Vector2 is widened to a Vector3 with z 0.
	/// </summary>
	public Vector3 GetDirection()
	{
		return direction;
	}
	#endregion
}
