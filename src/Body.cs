/*
 * Drives a pooled character body. A 2D rigidbody moves it, and jointClamps pin each joint to its
 * rect transform every cycle. A collision starts a block timer that makes SetVelocity do nothing
 * and keeps Equiptment hurt until the timer runs out. Game state None or Clear, or the UIPreShow
 * dialog while the state is None, zeroes joint motion and returns the object to its pool.
 */
using UnityEngine;

[System.Serializable]
public class JointClamp {
	public Transform rect;
	public Transform joint;
}

public class Body : ToggleBehaviour {
	/// <summary>
	/// Each component is looked up on first use and then cached. The getter yields null while the
	/// component is absent, so callers check for null.
	/// </summary>
	private ObjectPooling mPooling;
	private ObjectPooling Pooling {
		get {
			if(mPooling == null && GetComponent<ObjectPooling>()) {
				mPooling = GetComponent<ObjectPooling>();
			}
			return mPooling;
		}
	}

	private Equiptment mEquiptment;
	private Equiptment Equiptment {
		get {
			if(mEquiptment == null && GetComponent<Equiptment>()) {
				mEquiptment = GetComponent<Equiptment>();
			}
			return mEquiptment;
		}
	}

	[SerializeField]
	private JointClamp[] jointClamps;
	
	private Rigidbody2D mBody2D;
	private Rigidbody2D Body2D {
		get {
			if(mBody2D == null && GetComponent<Rigidbody2D>()) {
				mBody2D = GetComponent<Rigidbody2D>();
			}
			return mBody2D;
		}
	}
	
	private Animator mAnimator;
	private Animator Animator {
		get {
			if(mAnimator == null && GetComponent<Animator>()) {
				mAnimator = GetComponent<Animator>();
			}
			return mAnimator;
		}
	}
	
	/// <summary>
	/// Seconds left during which SetVelocity is ignored. OnCollision sets it, OnCyclic counts it
	/// down and OnAppear zeroes it.
	/// </summary>
	private float blockDuration;
	
	protected override void OnAppear() {
		transform.rotation = Quaternion.identity;
		
		blockDuration = 0f;
		
		EnablePhysic(true);
		EnableAnimator(false);
		
		Eventon<GameState>.EventStatic += OnGameState;
		Eventon<Dialog>.EventStatic += OnDialog;
	}
	
	protected override void OnCyclic() {
		Clamp();
		
		// Example: after OnCollision(dir, 0.3f) at 60 frames per second, about 18 cycles pass
		// before the timer reaches zero. From then on, each cycle clears the hurt state and pins
		// the timer at zero.
		blockDuration -= Time.deltaTime;
		if(blockDuration > 0f) {
			return;
		}
		
		if(Equiptment != null) {
			Equiptment.SetHurt(false);
		}
		
		blockDuration = 0f;
	}
	
	protected override void OnDisappear() {
		Eventon<GameState>.EventStatic -= OnGameState;
		Eventon<Dialog>.EventStatic -= OnDialog;
	}
	
	private void OnDialog(Dialog param) {
		GameManager gameMng = Singleton<GameManager>.Instance;
		// Reacts only when the game manager exists, the state is None and the dialog is the
		// UIPreShow instance.
		if(gameMng == null || !gameMng.GetState().Equals(GameState.None)) {
			return;
		}
		
		if(!param.Equals(Dialog<UIPreShow>.Instance)) {
			return;
		}
		
		Return();
	}
	
	private void OnGameState(GameState param) {
		if(param.Equals(GameState.None) || param.Equals(GameState.Clear)) {
			Return();
		}
	}
	
	/// <summary>
	/// Zeroes each joint rigidbody's velocity before pooling, so no leftover motion carries into
	/// the next use.
	/// </summary>
	private void Return() {
		foreach(var jointClamp in jointClamps) {
			if(jointClamp == null || jointClamp.joint == null) {
				continue;
			}

			if(!jointClamp.joint.GetComponent<Rigidbody2D>()) {
				continue;
			}

			jointClamp.joint.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}

		if(Pooling != null) {
			Pooling.Return();
		}
	}
	
	private void Clamp() {
		foreach(var jointClamp in jointClamps) {
			if(jointClamp.rect == null || jointClamp.joint == null) {
				continue;
			}
			
			jointClamp.joint.position = jointClamp.rect.position;
		}
	}
	
	/// <summary>
	/// Speed is applied along the normalized direction, so only its angle matters. Nothing happens
	/// during a block, without a rigidbody, or while the UIRevice, UIFight or UIFinish dialog
	/// exists.
	/// </summary>
	public void SetVelocity(Vector2 direction, float speed) {
		if(blockDuration > 0f || Body2D == null) {
			return;
		}

		if(Dialog<UIRevice>.Instance != null) {
			return;
		}

		if(Dialog<UIFight>.Instance != null) {
			return;
		}

		if(Dialog<UIFinish>.Instance != null) {
			return;
		}
		
		Body2D.velocity = direction.normalized * speed;
	}
	
	public void SetAnim(string anim) {
		if(Animator != null) {
			Animator.Play(anim);
		}
	}
	
	public void OnCollision(Vector2 direction, float blockDuration) {
		if(Equiptment != null) {
			Equiptment.SetHurt(true);
		}
		
		if(Body2D != null) {
			// Unlike SetVelocity, direction is not normalized here, so its length scales the
			// knockback.
			Body2D.velocity = direction * GameConfig.collisionPower;
		}
		
		this.blockDuration = blockDuration;
	}
	
	public void EnablePhysic(bool isEnable) {
		if(Body2D != null) {
			Body2D.simulated = isEnable;
		}

		// Joint velocities are cleared only when disabling, but the hinge and fixed joints are
		// toggled in both directions.
		if(!isEnable) {
			foreach(var jointClamp in jointClamps) {
				if(jointClamp == null || jointClamp.joint == null) {
					continue;
				}

				if(!jointClamp.joint.GetComponent<Rigidbody2D>()) {
					continue;
				}

				jointClamp.joint.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			}
		}


		foreach(var jointClamp in jointClamps) {
			if(jointClamp == null || jointClamp.joint == null) {
				continue;
			}

			if(jointClamp.joint.GetComponent<HingeJoint2D>()) {
				jointClamp.joint.GetComponent<HingeJoint2D>().enabled = isEnable;
			}
			
			if(jointClamp.joint.GetComponent<FixedJoint2D>()) {
				jointClamp.joint.GetComponent<FixedJoint2D>().enabled = isEnable;
			}
		}
	}

	public void EnableAnimator(bool isEnable) {
		if(Animator != null) {
			Animator.enabled = isEnable;
		}
	}

	public Animator GetAnimator() {
		return mAnimator;
	}

	public bool IsBlock() {
		return blockDuration > 0f;
	}
}
