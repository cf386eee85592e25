/*
 * Keeps the player's profile (name, nationality, body and equipment choices, crit and stun
 * upgrades) and the current league season, and writes both to platform XML files after each
 * change. Init builds default data and seeds a rival table from the league dataset. If save files
 * exist, it replaces that data with them, then ranks the table and shows the league UI. Match
 * results come in through AddPoint and AddLeaguePoint, which change wins, losses and points.
 * OnFinishCheck then re-ranks and, once the played matches reach the rival count, either shows the
 * reward dialog or starts a new season.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Holds the player entry plus every rival entry, sorted by descending points; RankSort
    /// rebuilds it, and each entry's list index is the rank that RankSort stores back into it.
    /// </summary>
    List<LeagueBase> ranks = new List<LeagueBase>();
    
    EnemyDataset enemyDataset;
    LeagueDataset leagueDataset;

    PlayerData playerData;
    LeaguageData leagueData;

    /// <summary>
    /// Set from outside through SetPlayer and SetEnemy. AddLeaguePoint reads enemy.name, so
    /// SetEnemy must be called before it.
    /// </summary>
    MatchBase player;
    MatchBase enemy;

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    /// <summary>
    /// The order is fixed: defaults first, then saved files overwrite them, then RankSort. Ranking
    /// before the load would leave ranks pointing at entries that the loaded data has replaced.
    /// </summary>
    private void Init() {
        string enemyPath = "Dataset/Enemy Dataset";
        enemyDataset = Resources.Load<EnemyDataset>(enemyPath);

        string leaguePath = "Dataset/League Dataset";
        leagueDataset = Resources.Load<LeagueDataset>(leaguePath);

        // Every equipment slot starts with item 0 equipped and, through the Add calls below,
        // unlocked, so EquiptSkin with index 0 succeeds before anything is bought.
        playerData = new PlayerData() {
            name = "Player",skin = 0,
            hair = new EquiptmentData() { equipted = 0 },
            shirt = new EquiptmentData() { equipted = 0 },
            glove = new EquiptmentData() { equipted = 0 },
            pant = new EquiptmentData() { equipted = 0 },
            shoe = new EquiptmentData() { equipted = 0 },

            critRate = 10, stunRate = 10, critPrice = 100, stunPrice = 100 };
        playerData.hair.unlockeds.Add(0);
        playerData.shirt.unlockeds.Add(0);
        playerData.glove.unlockeds.Add(0);
        playerData.pant.unlockeds.Add(0);
        playerData.shoe.unlockeds.Add(0);

        // The rival array is always empty here, so the check below always runs InitLeaguage, even
        // when a save file is about to replace the table.
        leagueData = new LeaguageData {
            player = new LeagueBase {
                champion = "PLAYER", rank = 0, win = 0, lose = 0, point = 0},
            bases = Array.Empty<LeagueBase>()
        };
        if (leagueData.bases.Length == 0) {
            InitLeaguage();
        }

        // Load Saved player data file
        if (File.Exists(PlatformPath.GetPath(PlatformPath.GetPlatform()) + "player_data.xml"))
        {
            // The loaded object replaces the defaults completely; the defaults survive only when
            // no file exists.
            playerData = XmlPath.GetByPlatform<PlayerData>("player_data");
        }
        
        // Load Saved leaguage data file
        if (File.Exists(PlatformPath.GetPath(PlatformPath.GetPlatform()) + "league_data.xml"))
        {
            leagueData = XmlPath.GetByPlatform<LeaguageData>("league_data");
        }
        // Needed again because the table ranked inside InitLeaguage may have been replaced by the
        // loaded league file.
        RankSort();

        UILeage.Show();
    }

    private void SavePlayerData() {
        var gameManager = Singleton<GameManager>.Instance;
        // With no GameManager the data is always written; otherwise IsSave decides. The same rule
        // applies in SaveLeagueData.
        if (gameManager == null || gameManager.IsSave()) {
            XmlPath.SetByPlatform("player_data", playerData);
        }
    }

    private void SaveLeagueData() {
        var gameManager = Singleton<GameManager>.Instance;
        if (gameManager == null || gameManager.IsSave()) {
            XmlPath.SetByPlatform("league_data", leagueData);
        }
    }

    /// <summary>
    /// Creates one zero-point LeagueBase per dataset champion. When a TutorialManager exists and
    /// its isFirstLeague flag is false, the champions keep dataset order; in every other case they
    /// are shuffled.
    /// </summary>
    private void InitLeaguage() {
        if (leagueData is null) {
            return;
        }

        leagueData.bases = new LeagueBase[leagueDataset.GetChampions().Length];
        
        var champions = new List<string>();
        for (var i = 0; i < leagueDataset.GetChampions().Length; i++)
        {
            champions.Add(leagueDataset.GetChampions()[i]);
        }

        var tutorialManager = Singleton<TutorialManager>.Instance;
        // A missing TutorialManager also leads to the shuffled branch.
        if (tutorialManager != null && tutorialManager.GetData().isFirstLeague is false) {
            for (int i = 0; i < leagueData.bases.Length; i++) {
                leagueData.bases[i] = new LeagueBase {
                    champion = champions[i],
                    point = 0
                };
            }
        }
        else {
            // Draws champions at random into temp. The inner bound shrinks as items are removed,
            // so each outer pass moves only part of the list. With 4 champions, pass one moves 2,
            // pass two moves 1 and pass three moves the last. Each pass moves at least half of
            // what is left, so n outer passes are always enough to empty the list.
            var temp = new List<string>();
            for (var i = 0; i < leagueDataset.GetChampions().Length; i++) {
                for (var j = 0; j < champions.Count; j++) {
                    var index = UnityEngine.Random.Range(0, champions.Count);
                    temp.Add(champions[index]);
                    champions.Remove(champions[index]);
                }
            }

            // A second random draw from the already shuffled temp fills the table slots.
            for (var i = 0; i < leagueData.bases.Length; i++) {
                var index = UnityEngine.Random.Range(0, temp.Count);
                leagueData.bases[i] = new LeagueBase {
                    champion = temp[index],
                    point = 0
                };
                temp.Remove(temp[index]);
            }
        }

        // Re-ranks so the new season is listed, then refreshes the league dialog if one is open.
        RankSort();

        var dialog = Dialog<UILeage>.Instance;
        if (dialog != null) {
            dialog.InitData();
        }
    }

    /// <summary>
    /// Bubble-sorts the player and all rivals by points, highest first. It swaps only when a later
    /// entry has strictly more points, so ties keep insertion order and the player, added first,
    /// stays ahead of rivals with equal points.
    /// </summary>
    public void RankSort() {
        if (leagueData is null) {
            return;
        }

        ranks.Clear();

        var list = new List<LeagueBase>();
        list.Add(leagueData.player);
        foreach (var leagueBase in leagueData.bases) {
            list.Add(leagueBase);
        }

        // With player 3, A 6 and B 3 points, the result is A, player, B, so the player's rank is
        // 1.
        for (var i = 0; i < list.Count - 1; i++) {
            for (var j = list.Count - 1; j > i; j--) {
                if (list[j].point > list[j-1].point) {
                    var temp = list[j];
                    list[j] = list[j-1];
                    list[j-1] = temp;
                }
            }
        }
        ranks = list;

        for (var i = 0; i < ranks.Count; i++) {
            // Ranks are matched by champion name, so every rival whose name equals the entry at
            // index i receives rank i.
            if (ranks[i].champion.Equals(leagueData.player.champion)) {
                leagueData.player.rank = i;
            }
            else {
                foreach (var leagueBase in leagueData.bases) {
                    if (ranks[i].champion.Equals(leagueBase.champion)) {
                        leagueBase.rank = i;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a new season with a zeroed player entry and a newly drawn rival table, saves it at
    /// once, then tells the player through the unlocked dialog.
    /// </summary>
    public void ResetLeague()
    {
        leagueData = new LeaguageData {
            player = new LeagueBase {
                champion = "PLAYER", rank = 0, win = 0, lose = 0, point = 0},
            bases = Array.Empty<LeagueBase>()
        };
        InitLeaguage();
        SaveLeagueData();

        UIUnlocked.Show();
        var unlocked = Dialog<UIUnlocked>.Instance;
        if (unlocked != null) {
            unlocked.Display("New seasion started!","Good luck!", Color.green);
        }
    }

    public void SetPlayer(MatchBase player) {
        this.player = player;
    }

    public void SetEnemy(MatchBase enemy) {
        this.enemy = enemy;
    }

    /// <summary>
    /// Records the player's own result. Only a win adds GameConfig.matchPoint. Each call, win or
    /// loss, increments match, which OnFinishCheck compares with the rival count.
    /// </summary>
    public void AddPoint(bool isWin) {
        if (leagueData is null) {
            return;
        }

        if (isWin is true) {
            leagueData.player.point += GameConfig.matchPoint;
            leagueData.player.win++;
        }
        else {
            leagueData.player.lose++;
        }

        leagueData.match++;
        SaveLeagueData();
    }

    /// <summary>
    /// Records the result for every rival whose name matches. It does not touch the match counter,
    /// and an unknown name changes nothing but still saves.
    /// </summary>
    public void AddPoint(string champion, bool isWin) {
        if (leagueData is null) {
            return;
        }

        foreach (var leagueBase in leagueData.bases) {
            if (leagueBase.champion.Equals(champion) is false) {
                continue;
            }
            if (isWin is true) {
                leagueBase.point += GameConfig.matchPoint;
                leagueBase.win++;
            }
            else {
                leagueBase.lose++;
            }
        }
        SaveLeagueData();
    }

    /// <summary>
    /// Plays out the rest of the round for the rivals other than the current enemy. Integer
    /// division picks half of them at random to take a loss, and the rest each take a win worth
    /// matchPoint. With 6 such rivals, 3 lose and 3 win; with 5, 2 lose and 3 win.
    /// </summary>
    public void AddLeaguePoint() {
        if (leagueData is null) {
            return;
        }

        var temp = new List<LeagueBase>();
        foreach (var leagueBase in leagueData.bases) {
            if (leagueBase.champion.Equals(enemy.name) is false) {
                temp.Add(leagueBase);
            }
        }

        var random = temp.Count / 2;
        var add = new List<LeagueBase>();
        for (var i = 0; i < random; i++) {
            var index = UnityEngine.Random.Range(0, temp.Count);
            add.Add(temp[index]);
            temp.Remove(temp[index]);
        }
        
        foreach (var team in temp) {
            foreach (var leagueBase in leagueData.bases) {
                if (leagueBase.champion.Equals(team.champion) is false) {
                    continue;
                }

                if (leagueBase.champion.Equals(enemy.name) is true) {
                    continue;
                }
                leagueBase.point += GameConfig.matchPoint;
                leagueBase.win++;
            }
        }

        foreach (var team in add) {
            foreach (var leagueBase in leagueData.bases) {
                if (leagueBase.champion.Equals(team.champion) is false) {
                    continue;
                }

                if (leagueBase.champion.Equals(enemy.name) is true) {
                    continue;
                }
                leagueBase.lose++;
            }
        }

        SaveLeagueData();
    }

    public void SetName(string name) {
        if (playerData is null) {
            return;
        }

        playerData.name = name;
        SavePlayerData();
    }

    public void SetNational(string spr) {
        if (playerData is null) {
            return;
        }

        playerData.sprNational = spr;
        SavePlayerData();
    }
    
    /// <summary>
    /// Skin and face have no unlock list, so choosing one just sets it. The other slots add the
    /// index to their unlock list once, without duplicates. EquiptSkin then equips the item and
    /// saves, so unlocking an item also equips it.
    /// </summary>
    public void UnlockAtlas(Atlas atlas, int index) {
        if (playerData is null) {
            return;
        }
        
        switch (atlas) {
            case Atlas.skin:
                playerData.skin = index;
                break;
            case Atlas.face:
                playerData.face = index;
                break;
            case Atlas.hair:
                if (playerData.hair.unlockeds.Contains(index) is false) {
                    playerData.hair.unlockeds.Add(index);
                }
                break;
            case Atlas.shirt:
                if (playerData.shirt.unlockeds.Contains(index) is false) {
                    playerData.shirt.unlockeds.Add(index);
                }
                break;
            case Atlas.gloves:
                if (playerData.glove.unlockeds.Contains(index) is false) {
                    playerData.glove.unlockeds.Add(index);
                }
                break;
            case Atlas.pant:
                if (playerData.pant.unlockeds.Contains(index) is false) {
                    playerData.pant.unlockeds.Add(index);
                }
                break;
            case Atlas.shoes:
                if (playerData.shoe.unlockeds.Contains(index) is false) {
                    playerData.shoe.unlockeds.Add(index);
                }
                break;
        }
        
        EquiptSkin(atlas, index);
    }
    
    /// <summary>
    /// For skin and face, "unlocked" means the index currently chosen; for the equipment slots it
    /// means the index is in that slot's unlock list.
    /// </summary>
    public bool IsUnlocked(Atlas atlas, int index) {
        var result = false;
        if (playerData is null) {
            return result;
        }
        
        switch (atlas) {
            case Atlas.skin:
                if (playerData.skin.Equals(index)) {
                    result = true;
                }
                break;
            case Atlas.face:
                if (playerData.face.Equals(index)) {
                    result = true;
                }
                break;
            case Atlas.hair:
                foreach (var hair in playerData.hair.unlockeds) {
                    if (hair.Equals(index)) {
                        result = true;
                    }
                }
                break;
            case Atlas.shirt:
                foreach (var shirt in playerData.shirt.unlockeds) {
                    if (shirt.Equals(index)) {
                        result = true;
                    }
                }
                break;
            case Atlas.gloves:
                foreach (var glove in playerData.glove.unlockeds) {
                    if (glove.Equals(index)) {
                        result = true;
                    }
                }
                break;
            case Atlas.pant:
                foreach (var glove in playerData.pant.unlockeds) {
                    if (glove.Equals(index)) {
                        result = true;
                    }
                }
                break;
            case Atlas.shoes:
                foreach (var glove in playerData.shoe.unlockeds) {
                    if (glove.Equals(index)) {
                        result = true;
                    }
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// An equipment index that is not in its slot's unlock list is ignored, but the data is still
    /// saved.
    /// </summary>
    public void EquiptSkin(Atlas atlas, int index) {
        if (playerData is null) {
            return;
        }

        switch (atlas) {
            case Atlas.skin:
                playerData.skin = index;
                break;
            case Atlas.face:
                playerData.face = index;
                break;
            case Atlas.hair:
                if (playerData.hair.unlockeds.Contains(index)) {
                    playerData.hair.equipted = index;
                }
                break;
            case Atlas.shirt:
                if (playerData.shirt.unlockeds.Contains(index)) {
                    playerData.shirt.equipted = index;
                }
                break;
            case Atlas.gloves:
                if (playerData.glove.unlockeds.Contains(index)) {
                    playerData.glove.equipted = index;
                }
                break;
            case Atlas.pant:
                if (playerData.pant.unlockeds.Contains(index)) {
                    playerData.pant.equipted = index;
                }
                break;
            case Atlas.shoes:
                if (playerData.shoe.unlockeds.Contains(index)) {
                    playerData.shoe.equipted = index;
                }
                break;
        }
        SavePlayerData();
    }
    
    /// <summary>
    /// Skin and face have no case here, so they always return false.
    /// </summary>
    public bool IsEquipted(Atlas atlas, int index) {
        var result = false;
        if (playerData is null) {
            return result;
        }

        switch (atlas) {
            case Atlas.hair:
                if (playerData.hair.equipted.Equals(index)) {
                    result = true;
                }
                break;
            case Atlas.shirt:
                if (playerData.shirt.equipted.Equals(index)) {
                    result = true;
                }
                break;
            case Atlas.gloves:
                if (playerData.glove.equipted.Equals(index)) {
                    result = true;
                }
                break;
            case Atlas.pant:
                if (playerData.pant.equipted.Equals(index)) {
                    result = true;
                }
                break;
            case Atlas.shoes:
                if (playerData.shoe.equipted.Equals(index)) {
                    result = true;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// The rate rises by GameConfig.upgradePercent and is capped at 100. The cast comes before the
    /// division, so the price grows by half of itself rounded down: 100, 150, 225, 337.
    /// </summary>
    public void UpgradeCrit() {
        if (playerData is null) {
            return;
        }

        playerData.critRate += GameConfig.upgradePercent;
        if (playerData.critRate >= 100) {
            playerData.critRate = 100;
        }

        playerData.critPrice += (int)playerData.critPrice / 2;

        SavePlayerData();
    }

    /// <summary>
    /// Same rule as UpgradeCrit, applied to stun rate and stun price.
    /// </summary>
    public void UpgradeStun() {
        if (playerData is null) {
            return;
        }

        playerData.stunRate += GameConfig.upgradePercent;
        if (playerData.stunRate >= 100) {
            playerData.stunRate = 100;
        }

        playerData.stunPrice += (int)playerData.stunPrice / 2;

        SavePlayerData();
    }

    /// <summary>
    /// Re-ranks first so that ranks[0] is current; ranks is never empty because it always holds the
    /// player. The season ends once match reaches the rival count (with 7 rivals, after 7 player
    /// matches). A leading player gets the reward dialog; any other player starts a new season at
    /// once.
    /// </summary>
    public void OnFinishCheck() {
        RankSort();

        if (leagueData is null || leagueData.match < leagueData.bases.Length) {
            return;
        }

        if (ranks[0].champion.Equals(leagueData.player.champion)) {
            UILeageReward.Show();
        }
        else {
            ResetLeague();
        }

        var tutorial = Singleton<TutorialManager>.Instance;
        // Marks the first league as done so later seasons use dataset order; with no
        // TutorialManager there is nothing to mark.
        if (tutorial == null || tutorial.GetData().isFirstLeague) {
            return;
        }
        // Sets the flag and passes the changed data back through SetTutorial. On later
        // InitLeaguage calls, the set flag makes the table take the shuffled branch.
        tutorial.GetData().isFirstLeague = true;
        tutorial.SetTutorial(tutorial.GetData());
    }

    /// <summary>
    /// Spawns the named prefab from the Prefab/Object/Gameplay folder under this transform at the
    /// given position, with its rotation reset to identity.
    /// </summary>
    public GameObject Init(string character, Vector3 position) {
        string Character = "Prefab/Object/Gameplay/" + character;
    
        var gameObject = ObjectManager.Call<GameObject>(transform, position, Character, true);
        gameObject.transform.rotation = Quaternion.identity;
        
        return gameObject;
    }

    public PlayerData GetPlayerData() {
        return playerData;
    }

    public LeaguageData GetLeaguageData() {
        return leagueData;
    }

    /// <summary>
    /// Returns a new, empty EnemyData when the enemy dataset did not load.
    /// </summary>
    public EnemyData GetEnemy(string name) {
        var result = new EnemyData();
        if (enemyDataset != null) {
            result = enemyDataset.GetEnemy(name);   
        }
        return result;
    }

    public MatchBase GetPlayerMatch() {
        return player;
    }

    public MatchBase GetEnemyMatch() {
        return enemy;
    }

    public List<LeagueBase> GetRanks() {
        return ranks;
    }

    /// <summary>
    /// If a saved league file exists, reloads it into leagueData, replacing the table held in
    /// memory, and returns its rival names in table order. Without the file it returns the dataset
    /// names, or an empty array if the dataset did not load.
    /// </summary>
    public string[] GetChampions() {
        var result = Array.Empty<string>();
        if (leagueDataset != null) {
            result = leagueDataset.GetChampions();
        }

        // Load Saved leaguage data file
        if (File.Exists(PlatformPath.GetPath(PlatformPath.GetPlatform()) + "league_data.xml"))
        {
            leagueData = XmlPath.GetByPlatform<LeaguageData>("league_data");
            var list = new List<string>();
            foreach (var leagueBase in leagueData.bases) {
                list.Add(leagueBase.champion);
            }
            result = list.ToArray();
        }

        return result;
    }

    /// <summary>
    /// The season has one match per rival, so the total is the rival count.
    /// </summary>
    public int GetTotalMatch() {
        var result = 0;
        if (leagueData is not null) {
            result = leagueData.bases.Length;
        }

        return result;
    }

    /// <summary>
    /// True when at most one match is left; with 7 rivals, from match 6 onward.
    /// </summary>
    public bool IsFinalMatch() {
        if (leagueData is null) {
            return false;
        }
        
        return leagueData.match >= leagueData.bases.Length - 1;
    }
}
