/*
 * Enemy unit that chases the player in timed pushes and opens the victory screen when it dies.
 * Init must run before the first cycle, since Move reads attackDelay from the stored EnemyData.
 */
using UnityEngine;

public class Enemy : Unit {
	private EnemyData enemy;

	protected override void OnAppear() {
		Eventon<UnitDeathEvent>.EventStatic += OnUnitDeathEvent;
	}
	
	protected override void OnCyclic() {
		Move();
	}
	
	protected override void OnDisappear() {
		Eventon<UnitDeathEvent>.EventStatic -= OnUnitDeathEvent;
	}
	
	private void OnUnitDeathEvent(UnitDeathEvent param) {
		// Deaths of other units are ignored, and the instance check keeps the finish dialog from
		// opening twice.
		if(!param.unit.Equals(this)) {
			return;
		}

		if(Dialog<UIFinish>.Instance != null) {
			return;
		}

		UIFinish.Show();
		Dialog<UIFinish>.Instance.OnVictory(true);
	}

	private float delay;
	/// <summary>
	/// Pushes once per attackDelay. Example: with attackDelay 1, velocity toward the player is set,
	/// then about a second of cycles only counts down before the next push.
	/// </summary>
	private void Move() {
		if(delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		
		GameManager gameMng = Singleton<GameManager>.Instance;
		if(gameMng == null || gameMng.GetPlayer() == null) {
			return;
		}

		if(Dialog<UIRevice>.Instance != null) {
			return;
		}

		Vector2 direction = gameMng.GetPlayer().transform.position - transform.position;
		direction = new Vector2(direction.x, direction.y);
		
		if(Body != null) {
			Body.SetVelocity(direction, GameConfig.enemyPower);
		}

		delay = enemy.attackDelay;
	}

	
	public void Init(EnemyData enemy) {
		this.enemy = enemy;

		if(Equiptment == null) {
			return;
		}

		Equiptment.InitSkin(enemy.skin);
		Equiptment.InitFace(enemy.face);

		Equiptment.InitHair(enemy.hair);
		Equiptment.InitShirt(enemy.shirt);
		Equiptment.InitGlove(enemy.glove);
		Equiptment.InitPant(enemy.pant);
		Equiptment.InitShoe(enemy.shoe);

		// Hp and power come from the equipment just applied, so the items must be set first.
		float hp = Equiptment.GetHp();
		float power = Equiptment.GetPower();

		this.hp = hp;
		this.power = power;

		if(Dialog<UIGameplay>.Instance == null) {
			return;
		}

		Dialog<UIGameplay>.Instance.OnLblDisplay(Character.Enemy, enemy.name, GetHp(), hp);
	}

	public int GetCrit() {
		return enemy.critRate;
	}

	public int GetStun() {
		return enemy.stunRate;
	}

	public int GetTotalHp() {
		int hp = 0;
		if(Equiptment != null) {
			hp = Equiptment.GetHp();
		}

		return hp;
	}
}
