/*
 * Drives the boot flow and the league table through the scenes the host builds: the splash scene's
 * timed switch to Main, the rank rows and first-visit tip of UILeage, the season end with and
 * without a reward, saving across a restart, and the back key. Each test opens a fresh World and
 * boots into the league with world.Main(). Time moves only through Engine.Run and Engine.Step, and
 * dialogs are looked up through Dialog<T>.Instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class LeagueTests
{
    /// <summary>
    /// Child 0 of the grid is skipped, so the rows are children 1 to childCount-1, reached by their
    /// names "1", "2" and so on.
    /// </summary>
    private static List<string> Rows() =>
        Enumerable.Range(1, World.At("UILeage/grid").transform.childCount - 1)
            .Select(i => World.Text("UILeage/grid/" + i + "/txtName")).ToList();

    [Fact]
    public void SplashLoadsMainAfterOneSecond()
    {
        using World world = new World();
        Scenes.Register();
        Engine.LoadScene("Start");
        // 0.9 s keeps the splash up and 0.2 s more passes the one-second mark, so the switch must
        // fall between 0.9 and 1.1 s.
        Engine.Run(0.9f);
        Assert.Equal("Start", Engine.ActiveScene);
        Engine.Run(0.2f);
        Assert.Equal("Main", Engine.ActiveScene);
        Engine.Step();
        Assert.NotNull(Dialog<UILeage>.Instance);
    }

    [Fact]
    public void BootShowsEveryRankInOrderWithThePlayerMarkedAndTheTipOnce()
    {
        using World world = new World();
        world.Main();
        CharacterManager characters = World.Find<CharacterManager>();
        // One win for Hammer puts it above the player. The player is then row 2, and only that row
        // shows its dot.
        characters.AddPoint("Hammer", true);
        Dialog<UILeage>.Instance.InitData();

        List<string> expected = characters.GetRanks().Select(r => r.champion.ToUpper()).ToList();
        Assert.Equal(new[] { "HAMMER", "PLAYER", "BRICK", "VIPER", "TORNADO", "SHADOW" }, expected);
        Assert.Equal(expected, Rows());
        Assert.True(World.At("UILeage/grid/2/imgDot").activeSelf);
        Assert.False(World.At("UILeage/grid/1/imgDot").activeSelf);
        Assert.Equal("2000", World.Text("UILeage/reward/txtReward"));
        Assert.True(World.At("UILeage/tutorial").activeSelf);
        Assert.Empty(Recorder.Errors);

        // Booting again keeps the saved ranks and hides the tip, which shows only on the first
        // visit.
        world.Main();
        Assert.Equal(expected, Rows());
        Assert.False(World.At("UILeage/tutorial").activeSelf);
    }

    /// <summary>
    /// Takes the last child of UIManager as the topmost dialog.
    /// </summary>
    private static Transform Top() => UIManager.Instance.transform.GetChild(UIManager.Instance.transform.childCount - 1);

    [Fact]
    public void SeasonEndRewardsTheLeaderAndReseeds()
    {
        using World world = new World();
        world.Main();
        CharacterManager characters = World.Find<CharacterManager>();
        // Five wins make the player the leader, and reopening the league after closing it shows
        // the season-end reward on top.
        for (int i = 0; i < 5; i++) characters.AddPoint(true);
        World.Click("UILeage/btnClose");
        UILeage.Show();
        Engine.Step();

        Assert.NotNull(Dialog<UILeageReward>.Instance);
        Assert.Same(Dialog<UILeageReward>.Instance.transform, Top());
        Assert.Equal("2000", World.Text("UILeageReward/txtReward"));
        World.Click("UILeageReward/btnClose");
        // Closing the reward pays the 2000 coins and zeroes the match count and the player's wins.
        // It also opens the new-season notice on top and sets the first-league tip flag again.
        Assert.Equal(2000, World.Find<CurrencyManager>().GetCurrency(Currency.coin));
        Assert.Equal(0, characters.GetLeaguageData().match);
        Assert.Equal(0, characters.GetLeaguageData().player.win);
        Assert.Equal("NEW SEASION STARTED!", World.Text("UIUnlocked/txtNote"));
        Assert.Same(Dialog<UIUnlocked>.Instance.transform, Top());
        Assert.True(World.Find<TutorialManager>().GetData().isFirstLeague);
    }

    [Fact]
    public void SeasonEndBelowFirstPlaceStartsANewSeasonWithoutReward()
    {
        using World world = new World();
        world.Main();
        CharacterManager characters = World.Find<CharacterManager>();
        // TutorialManager is removed, so the season end must run without it and still log no
        // errors.
        Object.Destroy(World.Find<TutorialManager>().gameObject);
        characters.AddPoint("Shadow", true);
        // One win for Shadow and five losses for the player keep the player out of first place. No
        // reward dialog opens and no coins are paid, but every base's points still reset.
        for (int i = 0; i < 5; i++) characters.AddPoint(false);
        World.Click("UILeage/btnClose");
        UILeage.Show();
        Engine.Step();

        Assert.Null(Dialog<UILeageReward>.Instance);
        Assert.Equal("NEW SEASION STARTED!", World.Text("UIUnlocked/txtNote"));
        Assert.Same(Dialog<UIUnlocked>.Instance.transform, Top());
        Assert.Equal(0, characters.GetLeaguageData().match);
        Assert.All(characters.GetLeaguageData().bases, b => Assert.Equal(0, b.point));
        Assert.Equal(0, World.Find<CurrencyManager>().GetCurrency(Currency.coin));
        Assert.Empty(Recorder.Errors);
    }

    [Fact]
    public void SavesSurviveARestartAndNothingIsWrittenWithSavingOff()
    {
        using (World world = new World())
        {
            // The same World boots again, so the second Main reads back what the first one saved.
            // One win is worth 3 points, and one crit upgrade gives a crit rate of 11.
            world.Main();
            World.Find<CurrencyManager>().Collect(Currency.coin, 300);
            World.Find<CharacterManager>().UpgradeCrit();
            World.Find<CharacterManager>().AddPoint(true);
            World.Find<GameManager>().OnRating(2);
            World.Find<AudioManager>().SetMusicVolume(0.25f);

            world.Main();
            Assert.Equal(300, World.Find<CurrencyManager>().GetCurrency(Currency.coin));
            Assert.Equal(11, World.Find<CharacterManager>().GetPlayerData().critRate);
            Assert.Equal(3, World.Find<CharacterManager>().GetLeaguageData().player.point);
            Assert.Equal(2, World.Find<GameManager>().GetRated());
            Assert.Equal(0.25f, World.Find<AudioManager>().GetMusic().volume);
            Assert.True(World.Find<TutorialManager>().GetData().isUILeage);
        }
        using (World world = new World())
        {
            // With isSave false, the same actions leave the saves folder empty.
            world.Main(isSave: false);
            World.Find<CurrencyManager>().Collect(Currency.coin, 300);
            World.Find<CharacterManager>().AddPoint(true);
            World.Find<GameManager>().OnRating(2);
            Assert.Empty(Directory.GetFiles(world.Saves));
        }
    }

    [Fact]
    public void BackClosesTheTopCancelableDialog()
    {
        using World world = new World();
        world.Main();
        // ResetLeague opens the new-season notice over the league. Back then closes only that
        // notice and leaves UILeage open.
        World.Find<CharacterManager>().ResetLeague();
        Engine.Step();
        Assert.NotNull(Dialog<UIUnlocked>.Instance);

        Engine.Back();
        Engine.Step();
        Assert.Null(Dialog<UIUnlocked>.Instance);
        Assert.NotNull(Dialog<UILeage>.Instance);
    }
}
