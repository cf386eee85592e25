/*
 * Plays whole matches through the host. World.Fight or World.NextFight starts a fight,
 * Engine.Press, Drag and Release work the touch stick, World.Click presses buttons by path,
 * Engine.Run and Step advance time, and Recorder.Ads collects ad calls. The static properties look
 * the fighters up again on each use, so they follow the current fight. Hold and Place freeze and
 * position the fighters so that hits, movement and the camera can be checked with exact numbers.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class MatchTests
{
    private static GameManager Game => World.Find<GameManager>();
    private static Player Player => Game.GetPlayer().GetComponent<Player>();
    private static Enemy Enemy => Game.GetEnemy().GetComponent<Enemy>();

    /// <summary>Stops both fighters and takes the gloves of the ones given out of play.</summary>
    private static void Hold(params Unit[] gloveless)
    {
        // Zeroes both velocities. Disabling the glove colliders under a given unit keeps it from
        // landing hits, while its other colliders stay on.
        foreach (Unit unit in new Unit[] { Player, Enemy }) unit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        foreach (Unit unit in gloveless)
        {
            foreach (HitBox glove in World.Below<HitBox>(unit.gameObject)) glove.GetComponent<Collider2D>().enabled = false;
        }
    }

    private static void Place(Vector3 player, Vector3 enemy)
    {
        Player.transform.position = player;
        Enemy.transform.position = enemy;
    }

    [Fact]
    public void StartSpawnsTheRingTheFightersAndTheHud()
    {
        using World world = new World();
        world.Main();
        World.Click("UILeage/btnPlay");
        World.Click("UIPreShow/btnStart");

        Assert.Equal(GameState.Play, Game.GetState());
        Assert.True(Object.FindObjectOfType<Area>().gameObject.activeInHierarchy);
        // The fighters start 2 × startRange apart. The player is on the left exactly when its
        // match side is left, and its HUD panel is chosen by that side.
        Assert.Equal(GameConfig.startRange * 2, System.Math.Abs(Player.transform.position.x - Enemy.transform.position.x), 3);
        MatchBase side = World.Find<CharacterManager>().GetPlayerMatch();
        Assert.Equal(side.side == RoundSide.left, Player.transform.position.x < 0);
        string playerLabel = side.side == RoundSide.left ? "left" : "right";
        Assert.Equal("PLAYER", World.Text("UIGameplay/" + playerLabel + "/txtName"));
        Assert.Equal("60", World.Text("UIGameplay/" + playerLabel + "/txtHp"));
        Assert.Equal("60", World.Text("UIGameplay/txtTimer"));
        Assert.Null(Dialog<UILeage>.Instance);
        Assert.NotNull(Dialog<UIFight>.Instance);

        // The fight banner closes within 1.6 s. On the first match a tip then shows with time
        // stopped, until a press resumes it.
        Engine.Run(1.6f);
        Assert.Null(Dialog<UIFight>.Instance);
        Assert.True(World.At("UIGameplay/tutorial").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Engine.Press(300, 300);
        Engine.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.False(World.At("UIGameplay/tutorial").activeSelf);

        // The crowd keeps moving during play, so fan0's height changes within 0.3 s.
        float crowd = World.At("area/publicser/fan0").transform.position.y;
        Engine.Run(0.3f);
        Assert.NotEqual(crowd, World.At("area/publicser/fan0").transform.position.y);

        // After one finished match and a new start, the tip stays hidden.
        Game.GetEnemy().GetComponent<Unit>().OnHpMinus(100);
        Engine.Step();
        World.Click("UIFinish/btnClose");
        World.Click("UILeage/btnPlay");
        World.Click("UIPreShow/btnStart");
        Engine.Run(1.6f);
        Assert.False(World.At("UIGameplay/tutorial").activeSelf);
    }

    [Fact]
    public void DraggingTheStickMovesThePlayerTowardTheDragAndReleaseStops()
    {
        using World world = new World();
        world.Fight();
        Hold(Player, Enemy);
        Enemy.enabled = false;
        Vector3 start = Player.transform.position;
        // Dragging from (300, 300) to (300, 600) points the stick straight up, so the player moves
        // more than 5 up and under 0.01 sideways in 0.5 s. The enemy is disabled and both fighters
        // are held, so nothing else moves them.
        Engine.Press(300, 300);
        Engine.Step();
        Engine.Drag(300, 600);
        Engine.Run(0.5f);
        Vector3 moved = Player.transform.position - start;
        Assert.True(moved.y > 5 && System.Math.Abs(moved.x) < 0.01f, moved.ToString());
        Assert.True(World.Find<StickDrager>().GetDirection().y > 0);

        // Release zeroes the stick direction. After 1 s to slow down, the player moves less than
        // 0.2 in the next 0.5 s.
        Engine.Release();
        Engine.Step();
        Assert.Equal(Vector3.zero, World.Find<StickDrager>().GetDirection());
        Engine.Run(1);
        Vector3 rest = Player.transform.position;
        Engine.Run(0.5f);
        Assert.True((Player.transform.position - rest).magnitude < 0.2f);
    }

    [Fact]
    public void TheEnemyChargesThePlayerEveryAttackDelay()
    {
        using World world = new World();
        world.Fight();
        Hold(Player, Enemy);
        // Starting 20 apart, the enemy charges past the centre toward the player at -10 within 3
        // s, on a straight line, so x drops below 0 and y stays 0.
        Place(new Vector3(-10, 0, 0), new Vector3(10, 0, 0));
        Engine.Run(3);
        Assert.True(Enemy.transform.position.x < 0, Enemy.transform.position.ToString());
        Assert.Equal(0, Enemy.transform.position.y, 3);
    }

    [Fact]
    public void AGloveTakesItsPowerFromTheOtherWithCritsAndStuns()
    {
        using World world = new World();
        world.Fight();
        // With both rates at 0, a touch 3.6 apart deals 25: 60 minus 25 leaves 35. The touch also
        // shows a pop-up of 25, shakes the camera, gives the enemy its hurt face and block, and
        // pushes the fighters apart.
        PlayerData data = World.Find<CharacterManager>().GetPlayerData();
        data.critRate = 0;
        data.stunRate = 0;
        Hold(Enemy);
        Place(Vector3.zero, new Vector3(3.6f, 0, 0));
        Engine.Step();

        Assert.Equal(35, Enemy.GetHp());
        Assert.Contains("25", World.Below<UnityEngine.UI.Text>(World.At("UIPool")).Select(t => t.text));
        Assert.Equal("anim_vibrate", Camera.main.GetComponent<Animator>().state);
        Assert.Equal("face_hurt", Enemy.GetEquiptment().GetHead().GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Enemy.GetBody().IsBlock());
        Assert.True(Enemy.GetComponent<Rigidbody2D>().velocity.x > 0 && Player.GetComponent<Rigidbody2D>().velocity.x < 0);
        // 0.3 s later the block and the hurt face are over.
        Engine.Run(0.3f);
        Assert.False(Enemy.GetBody().IsBlock());
        Assert.Equal("face_0", Enemy.GetEquiptment().GetHead().GetComponent<SpriteRenderer>().sprite.name);

        // With both rates at 100, moving the enemy out to 6 and back to 3.6 gives a second touch.
        // The crit doubles the hit to 50, which takes the remaining 35 to 0. One child object
        // appears on the enemy's head, and the finish dialog opens.
        data.critRate = 100;
        data.stunRate = 100;
        Hold(Enemy);
        Place(Vector3.zero, new Vector3(6, 0, 0));
        Engine.Step();
        Place(Vector3.zero, new Vector3(3.6f, 0, 0));
        Engine.Step();
        Assert.Equal(0, Enemy.GetHp());
        Assert.Contains("CRIT 50", World.Below<UnityEngine.UI.Text>(World.At("UIPool")).Select(t => t.text));
        Assert.Equal(1, Enemy.GetEquiptment().GetHead().childCount);
        Assert.NotNull(Dialog<UIFinish>.Instance);
        // After 2 s more, the beaten enemy's body reports blocking again.
        Engine.Run(2);
        Assert.True(Enemy.GetBody().IsBlock());
    }

    [Fact]
    public void TheCameraFollowsTheMidpointWithinItsClamp()
    {
        using World world = new World();
        world.Fight();
        Hold(Player, Enemy);
        // The camera sits at the fighters' midpoint with z at -10: (2,1) and (6,3) give (4,2). The
        // second pair's midpoint, (15,-4.5), is clamped to (5,-3).
        Place(new Vector3(2, 1, 0), new Vector3(6, 3, 0));
        Engine.Step();
        Assert.Equal(new Vector3(4, 2, -10), Camera.main.transform.position);
        Place(new Vector3(10, 0, 0), new Vector3(20, -9, 0));
        Engine.Step();
        Assert.Equal(new Vector3(5, -3, -10), Camera.main.transform.position);
    }

    [Fact]
    public void AtTimeOutTheHigherHpWinsAndATieIsThePlayers()
    {
        // matchDuration is static, so it is restored in finally for the other tests.
        float duration = GameConfig.matchDuration;
        try
        {
            GameConfig.matchDuration = 4;
            using World world = new World();
            // Starts the next fight with both fighters held and the enemy disabled, so only the
            // timer can end it.
            void HeldFight()
            {
                World.NextFight();
                Hold(Player, Enemy);
                Enemy.enabled = false;
            }
            world.Main();
            // Equal HP at time-out is a victory, and being 1 HP lower is a defeat.
            HeldFight();
            Engine.Run(1.5f);
            Assert.Null(Dialog<UIFinish>.Instance);
            Engine.Run(1.5f);
            Assert.True(World.At("UIFinish/lblVictory").activeSelf);

            World.Click("UIFinish/btnClose");
            HeldFight();
            Player.OnHpMinus(1);
            Engine.Run(3);
            Assert.True(World.At("UIFinish/lblGameOver").activeSelf);
            Assert.False(World.At("UIFinish/lblVictory").activeSelf);

            World.Click("UIFinish/btnClose");
            HeldFight();
            // After a death and 3 s, the finish shows a defeat with no revival dialog open, and
            // nothing reopens within the revival time. The three matches add up to one win and two
            // losses.
            Player.OnHpMinus(100);
            Engine.Run(3);
            Assert.True(World.At("UIFinish/lblGameOver").activeSelf);
            Assert.Null(Dialog<UIRevice>.Instance);
            World.Click("UIFinish/btnClose");
            Engine.Run(GameConfig.revivalTime + 1);
            Assert.Null(Dialog<UIFinish>.Instance);
            LeagueBase player = World.Find<CharacterManager>().GetLeaguageData().player;
            Assert.Equal((3, 2), (player.win + player.lose, player.lose));
        }
        finally
        {
            GameConfig.matchDuration = duration;
        }
    }

    [Fact]
    public void AVictoryPaysAndUpdatesTheLeagueAndCloseShowsIt()
    {
        using World world = new World();
        world.Fight();
        CharacterManager characters = World.Find<CharacterManager>();
        string enemy = characters.GetEnemyMatch().name;
        // A knockout pays 50 coins and counts one match, with 3 points and a win for the player
        // and a loss for its opponent. The other four champions end with two wins of 3 points and
        // two losses, and the rewarded ad unit is called.
        Enemy.OnHpMinus(100);
        Engine.Step();

        Assert.True(World.At("UIFinish/lblVictory").activeSelf);
        Assert.Equal("+50", World.Text("UIFinish/coin/txtBonusCoin"));
        Assert.Equal(50, World.Find<CurrencyManager>().GetCurrency(Currency.coin));
        LeaguageData league = characters.GetLeaguageData();
        Assert.Equal(1, league.match);
        Assert.Equal(3, league.player.point);
        Assert.Equal(1, league.player.win);
        Assert.Equal(1, league.bases.Single(b => b.champion == enemy).lose);
        LeagueBase[] others = league.bases.Where(b => b.champion != enemy).ToArray();
        Assert.Equal(2, others.Count(b => b.win == 1 && b.point == 3));
        Assert.Equal(2, others.Count(b => b.lose == 1));
        Assert.Contains("Rewarded_Android", Recorder.Ads);

        // The coin text reaches 50 within 3 s. Closing clears the fight and returns to the league,
        // with the player first and one match played.
        Engine.Run(3);
        Assert.Equal("50", World.Text("UIFinish/coin/txtCoin"));
        World.Click("UIFinish/btnClose");
        Assert.Equal(GameState.Clear, Game.GetState());
        Assert.Null(Game.GetPlayer());
        Assert.NotNull(Dialog<UILeage>.Instance);
        Assert.Null(Dialog<UIGameplay>.Instance);
        Assert.Equal("1", World.Text("UILeage/grid/1/txtMatch"));
        Assert.Equal("PLAYER", World.Text("UILeage/grid/1/txtName"));
    }

    [Fact]
    public void TheFirstDeathOffersARevivalAndTheSecondIsADefeat()
    {
        using World world = new World();
        world.Fight();
        Player.OnHpMinus(100);
        Engine.Step();
        // The revival dialog counts down from 9, one step per second. Reviving restores the full
        // 60 HP and calls the rewarded ad.
        Assert.NotNull(Dialog<UIRevice>.Instance);
        Assert.Equal("9", World.Text("UIRevice/txtTimer"));
        Engine.Run(1);
        Assert.Equal("8", World.Text("UIRevice/txtTimer"));

        World.Click("UIRevice/btnRevival");
        Engine.Step();
        Assert.Null(Dialog<UIRevice>.Instance);
        Assert.Equal(60, Player.GetHp());
        Assert.Contains("Rewarded_Android", Recorder.Ads);

        // A second death skips the offer and ends in a defeat within 0.5 s.
        Player.OnHpMinus(100);
        Recorder.Clear();
        Engine.Run(0.5f);
        Assert.Null(Dialog<UIRevice>.Instance);
        Assert.True(World.At("UIFinish/lblGameOver").activeSelf);
        Assert.Equal(1, World.Find<CharacterManager>().GetLeaguageData().player.lose);
        Assert.Equal(0, Player.GetHp());
    }

    [Fact]
    public void OfflineTheRevivalShowsTheDisconnectNoticeAndClosingOrTimingOutIsADefeat()
    {
        using World world = new World();
        world.Fight();
        Player.OnHpMinus(100);
        Engine.Step();
        // Offline, reviving opens the disconnect notice with time stopped and plays no ad. OK
        // resumes time and leaves the revival dialog open, and its close button is then a defeat.
        Engine.Online = false;
        World.Click("UIRevice/btnRevival");
        Assert.NotNull(Dialog<UIDisconnect>.Instance);
        Assert.Equal(0, Time.timeScale);
        World.Click("UIDisconnect/btnOk");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("Rewarded_Android", Recorder.Ads);

        Engine.Online = true;
        World.Click("UIRevice/btnClose");
        Assert.True(World.At("UIFinish/lblGameOver").activeSelf);

        World.Click("UIFinish/btnClose");
        // In a new fight, letting the offer run past revivalTime is also a defeat.
        World.NextFight();
        Player.OnHpMinus(100);
        Engine.Run(GameConfig.revivalTime + 1);
        Assert.Null(Dialog<UIRevice>.Instance);
        Assert.True(World.At("UIFinish/lblGameOver").activeSelf);
    }

    [Fact]
    public void EveryThirdFinishPlaysAnInterstitialUnlessAdsAreRemoved()
    {
        using World world = new World();
        world.Main();
        // The interstitial is counted over finishes, and the third finish plays one. Ads are
        // turned off before the fourth, so the sixth plays none and the count stays at 1.
        for (int round = 1; round <= 6; round++)
        {
            if (round == 4) Game.EnableAds(false);
            World.NextFight();
            Enemy.OnHpMinus(100);
            Engine.Step();
            World.Click("UIFinish/btnClose");
            Assert.Equal(round >= 3 ? 1 : 0, Recorder.Ads.Count(a => a == "Interstitial_Android"));
        }
    }

    [Fact]
    public void PauseStopsTimeResumeRestartsItAndQuitIsADefeat()
    {
        using World world = new World();
        world.Fight();
        // Pausing sets timeScale to 0, so the timer text stays the same over 2 s. The pause slider
        // sets the music volume through its onValueChanged.
        World.Click("UIGameplay/btnPausing");
        Assert.Equal(0, Time.timeScale);
        string timer = World.Text("UIGameplay/txtTimer");
        Engine.Run(2);
        Assert.Equal(timer, World.Text("UIGameplay/txtTimer"));
        World.At("UIPause/sldMusic").GetComponent<UnityEngine.UI.Slider>().value = 0.3f;
        Engine.Step();
        Assert.Equal(0.3f, World.Find<AudioManager>().GetMusic().volume);

        // Play restores time and the timer moves again. Quit from the pause also restores time,
        // closes the pause and counts as a defeat.
        World.Click("UIPause/btnPlay");
        Assert.Equal(1, Time.timeScale);
        Engine.Run(2);
        Assert.NotEqual(timer, World.Text("UIGameplay/txtTimer"));

        World.Click("UIGameplay/btnPausing");
        World.Click("UIPause/btnQuit");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Dialog<UIPause>.Instance);
        Assert.True(World.At("UIFinish/lblGameOver").activeSelf);
    }

    [Fact]
    public void APauseKeptWhenClosedQuitsOnceATapWhenReopened()
    {
        using World world = new World();
        world.Fight();
        World.Click("UIGameplay/btnPausing");
        // Keep leaves the pause dialog in place after it closes. Reopening it and quitting must
        // still count exactly one loss.
        World.Keep<UIPause>();
        World.Click("UIPause/btnPlay");
        World.Click("UIGameplay/btnPausing");
        World.Click("UIPause/btnQuit");
        Assert.Equal(1, World.Find<CharacterManager>().GetLeaguageData().player.lose);
    }

    [Fact]
    public void WithNoRewardedAdTheNoAdNoticeStopsTimeAndReportsTheAdFailed()
    {
        using World world = new World();
        world.Fight();
        // Offline at a victory, the no-ad notice opens over the finish with time stopped. Its OK
        // restores time and raises Eventon<AdState> with failed, which the handler added
        // beforehand records.
        Engine.Online = false;
        Enemy.OnHpMinus(100);
        Engine.Step();
        Assert.NotNull(Dialog<UIFinish>.Instance);
        Assert.NotNull(Dialog<UINoAd>.Instance);
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("Rewarded_Android", Recorder.Ads);

        AdState? reported = null;
        Eventon<AdState>.EventDynamic += state => reported = state;
        World.Click("UINoAd/btnOk");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(AdState.failed, reported);
    }

    [Fact]
    public void TheBannerIsRetriedEachSecondUntilReady()
    {
        using World world = new World();
        // Offline, no banner is requested over 2 s. Once online, the banner is loaded within the
        // next 1.1 s, and only once.
        Engine.Online = false;
        world.Main();
        Engine.Run(2);
        Assert.Empty(Recorder.Ads);
        Engine.Online = true;
        Engine.Run(1.1f);
        Assert.Equal(new[] { "banner Banner_Android" }, Recorder.Ads);
    }
}
