/*
 * Runs a match session: at startup it sets the frame rate and time scale and loads store data,
 * then it listens for game state events. On a Play state it builds the arena and both fighters,
 * and on a Clear state it drops its fighter references. A counter of finished games decides when
 * an ad plays, unless ads are removed. The ad and rating settings live in one StoreData object
 * that is written to disk when isSave is set and broadcast on every change.
 */
using System.IO;
using UnityEngine;

public class GameManager : ToggleBehaviour 
{
	#region Fields
	/// <summary>
	/// Last state applied, used to ignore repeated GameState events.
	/// </summary>
	private GameState gameState;

	private StoreData storeData;

	private GameObject player;
	private GameObject enemy;

	/// <summary>
	/// Count of games since the last ad, reset to zero when an ad plays.
	/// </summary>
	private int game;
	#endregion

	#region Filter properties
	[SerializeField]
	private Transform uiPool;

	[SerializeField]
	private bool isSave;
	#endregion
	protected override void OnAppear()
	{
		Init();

		// The handler is removed again in OnDisappear, so events only arrive between these two
		// calls.
		Eventon<GameState>.EventStatic += OnGameState;
	}
	protected override void OnCyclic()
	{
	}
	protected override void OnDisappear()
	{
		Eventon<GameState>.EventStatic -= OnGameState;
	}

	private void OnGameState(GameState param)
	{
		// Ignores an event for the state already held, so Play does not build a second arena and
		// pair of fighters.
		if (gameState.Equals(param))
		{
			return;
		}

		SetState(param);
		switch (param)
		{
			case GameState.Play:
				InitFighter();
				break;
			case GameState.Clear:
				player = null;
				enemy = null;
				
				break;
		}
	}

	/// <summary>
	/// Shows the gameplay UI, spawns the arena at this object's position, and then places the two
	/// fighters startRange to either side of it, 3.5 units above the arena.
	/// </summary>
	private void InitFighter()
	{
		UIGameplay.Show();
		UIFight.Show();

		string area = "Prefab/Object/Gameplay/area";
		GameObject areaBattle = ObjectManager.Call<GameObject>(transform, transform.position, area, true);

		CharacterManager characterManager = Singleton<CharacterManager>.Instance;
		// Without a CharacterManager the arena and UI stay up but no fighters are created.
		if (characterManager == null)
		{
			return;
		}

		GameObject player = null;
		GameObject enemy = null;

		Vector3 areaPoint = transform.position;
		areaPoint = new Vector3(areaBattle.transform.position.x, areaBattle.transform.position.y + 3.5f, areaBattle.transform.position.z);

		EnemyData enemyData;

		MatchBase matchStart = characterManager.GetPlayerMatch();
		// On the left side the player spawns at x - startRange and the enemy at x + startRange,
		// and the labels go in that order; the else branch mirrors both.
		if (matchStart.side.Equals(RoundSide.left))
		{
			player = characterManager.Init("player", new Vector3(transform.position.x - GameConfig.startRange, areaPoint.y, transform.position.z));
			enemy = characterManager.Init("enemy", new Vector3(transform.position.x + GameConfig.startRange, areaPoint.y, transform.position.z));
			// With no UIGameplay dialog the method returns here, before the fighters are stored in
			// the fields or initialized.
			if(Dialog<UIGameplay>.Instance == null)
			{
				return;
			}

			Dialog<UIGameplay>.Instance.SetLbl(Character.Player, Character.Enemy);
		}
		else
		{
			player = characterManager.Init("player", new Vector3(transform.position.x + GameConfig.startRange, areaPoint.y, transform.position.z));
			enemy = characterManager.Init("enemy", new Vector3(transform.position.x - GameConfig.startRange, areaPoint.y, transform.position.z));
			if (Dialog<UIGameplay>.Instance == null)
			{
				return;
			}

			Dialog<UIGameplay>.Instance.SetLbl(Character.Enemy, Character.Player);
		}

		this.player = player;
		this.enemy = enemy;

		player.GetComponent<Player>().Init();

		// Enemy stats are looked up by the name of the enemy match entry.
		enemyData = characterManager.GetEnemy(characterManager.GetEnemyMatch().name);

		enemy.GetComponent<Enemy>().Init(enemyData);
	}

    private void LoadStoreData()
	{
        // Defaults apply when no saved file exists: ads shown, and rated -1 to mean not yet rated.
        storeData = new StoreData
        {
            isRemoveAds = false,
            rated = -1
        };

        if (File.Exists(PlatformPath.GetPath(PlatformPath.GetPlatform()) + "store_data.xml"))
		{
			storeData = XmlPath.GetByPlatform<StoreData>("store_data");
		}
	}
    private void SaveStoreData()
	{
		if (isSave)
		{
			XmlPath.SetByPlatform("store_data", storeData);
		}
			// The event fires even when isSave is false, so listeners get the in-memory values
			// either way.
			Eventon<StoreData>.Trigger(storeData);
	}

	#region Init functions
	private void Init()
	{
		Application.targetFrameRate = 60;
		Time.timeScale = GameConfig.originTime;

		LoadStoreData();
	}
	#endregion

	#region Utilities functions
	public bool IsRemoveAds()
	{
		bool status = false;

		if (storeData != null)
		{
			status = storeData.isRemoveAds;
		}

		return status;
	}
	/// <summary>
	/// If GameConfig.matchShowAds were 3, the third call would play an ad and reset the count.
	/// </summary>
	public void SetGame()
	{
		if (IsRemoveAds())
		{
			return;
		}

		game++;
		if (game < GameConfig.matchShowAds)
		{
			return;
		}
		game = 0;

		Admanager.instance.PlayAd();
	}
	public void SetState(GameState state)
    {
		gameState = state;
	}
	public void EnableAds(bool isSatus)
	{
		if (storeData == null)
		{
			return;
		}

		// The flag is the inverse of the argument, so EnableAds(false) sets isRemoveAds to true.
		storeData.isRemoveAds = !isSatus;

		SaveStoreData();
	}
	public void OnRating(int rate)
	{
		if(storeData == null)
		{
			return;
		}

		storeData.rated = rate;
		SaveStoreData();
	}
	#endregion

	#region Filter functions
	public GameState GetState()
	{
		return gameState;
	}
    public GameObject GetPlayer()
	{
		return player;
	}
	public GameObject GetEnemy()
    {
		return enemy;
	}
	public Transform GetUIPool()
    {
		return uiPool;
	}
    public float GetEnemyHp()
    {
        // Returns 0 when there is no enemy or it has no Enemy component.
        float hp = 0;
        if(enemy != null && enemy.GetComponent<Enemy>())
		{
            hp = enemy.GetComponent<Enemy>().GetHp();
		}

		return hp;
	}
    public int GetRated()
	{
		// Returns 0 when store data is missing, while unrated data holds -1.
		int rated = 0;
		if(storeData != null)
		{
			rated = storeData.rated;
		}
		
		return rated;
	}
    public bool IsSave()
	{
		return isSave;
	}
	#endregion
}
