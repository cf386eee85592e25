/*
 * Tests that drive the game's menus as a player would, by tapping objects by their scene path and
 * then checking texts, bar fills, visible panels, coins and the saved player data. Each test
 * builds its own World, which resets the save folder, the random seed, the scene and the game's
 * event handlers, and then loads the Main scene. World.Click fails the test when nothing responds
 * to a tap, and it runs one frame afterwards, so each assertion sees the result of the tap before
 * it. Dialog<T>.Instance being null is how a test checks that a dialog was destroyed.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the fillAmount of the Image at path. The tests compare it to three decimal places, so
    /// 0.6f matches any fill that rounds to 0.600.
    /// </summary>
    private static float Fill(string path) => World.At(path).GetComponent<Image>().fillAmount;

    /// <summary>
    /// Counts the children of the dialog's content container, which is the number of rows or cells
    /// that dialog lists.
    /// </summary>
    private static int Cells(string dialog) => World.At(dialog + "/content").transform.childCount;

    [Fact]
    public void PreMatchShowsBothFightersAndCloseReturnsTheModels()
    {
        using World world = new World();
        world.Main();
        // The seed is reset after Main, so everything from here on draws from seed 1 instead of
        // World's seed 0.
        Random.InitState(1);
        World.Click("UILeage/btnPlay");

        Assert.Equal("MATCH \n1", World.Text("UIPreShow/txtMatch"));
        string left = World.Text("UIPreShow/left/txtName"), right = World.Text("UIPreShow/right/txtName");
        // The names are sorted before comparing, so the check passes whichever side each fighter
        // is placed on.
        Assert.Equal(new[] { "BRICK", "PLAYER" }, new[] { left, right }.OrderBy(n => n));
        // The side is found from the name, so the rank and bar checks below follow the player and
        // not a fixed side.
        string player = left == "PLAYER" ? "left" : "right", enemy = left == "PLAYER" ? "right" : "left";
        Assert.Equal("RANK: 1", World.Text("UIPreShow/" + player + "/txtRank"));
        Assert.Equal("RANK: 2", World.Text("UIPreShow/" + enemy + "/txtRank"));
        Assert.Equal(0.6f, Fill("UIPreShow/" + player + "/imgHp"), 3);
        Assert.Equal(0.25f, Fill("UIPreShow/" + player + "/imgDamage"), 3);
        Assert.Equal(0.6f, Fill("UIPreShow/" + enemy + "/imgHp"), 3);
        Assert.Equal(1, World.At("UIPreShow/" + player + "/root").transform.childCount);
        Assert.True(World.At("UIPreShow/tutorial").activeSelf);

        // Closing destroys the pre-match dialog and leaves both fighter models as children of
        // CharacterManager, inactive.
        World.Click("UIPreShow/btnClose");
        Assert.Null(Dialog<UIPreShow>.Instance);
        Transform pool = World.Find<CharacterManager>().transform;
        Assert.Equal(2, pool.childCount);
        Assert.All(Enumerable.Range(0, 2), i => Assert.False(pool.GetChild(i).gameObject.activeSelf));

        // After four calls to AddPoint(false), the next PLAY shows "FINAL MATCH" instead of a
        // match number, and the tutorial stays hidden.
        for (int i = 0; i < 4; i++) World.Find<CharacterManager>().AddPoint(false);
        World.Click("UILeage/btnPlay");
        Assert.Equal("FINAL MATCH", World.Text("UIPreShow/txtMatch"));
        Assert.False(World.At("UIPreShow/tutorial").activeSelf);
    }

    [Fact]
    public void ShopTabsPreviewBuyAndEquip()
    {
        using World world = new World();
        world.Main();
        CharacterManager characters = World.Find<CharacterManager>();
        CurrencyManager currency = World.Find<CurrencyManager>();
        World.Click("UILeage/btnShop");
        // The tab shown first lists four cells, and cell 1 costs 200.
        Assert.Equal(4, Cells("UIShop"));
        Assert.Equal("200", World.Text("UIShop/content/1/txtPrice"));

        World.Click("UIShop/tabs/hair");
        Assert.Equal(3, Cells("UIShop"));
        // "Equipted" is the text the game shows, spelled as it stands. The first hair cell starts
        // out equipped.
        Assert.Equal("Equipted", World.Text("UIShop/content/0/txtPrice"));
        Assert.Equal("600", World.Text("UIShop/content/2/txtPrice"));
        Assert.Equal("+30", World.Text("UIShop/content/2/txtValue"));
        World.Click("UIShop/content/2");
        Assert.Equal("AFRO", World.Text("UIShop/txtName"));
        Assert.Equal("45", World.Text("UIShop/stats/txtPower"));
        Assert.True(World.At("UIShop/pricePanel").activeSelf);

        // 500 coins are short of the 600 price. The buy leaves the balance unchanged, does not
        // unlock the item and opens no UIUnlocked dialog.
        currency.Collect(Currency.coin, 500);
        World.Click("UIShop/pricePanel/btnBuy");
        Assert.Equal(500, currency.GetCurrency(Currency.coin));
        Assert.False(characters.IsUnlocked(Atlas.hair, 2));
        Assert.Null(Dialog<UIUnlocked>.Instance);

        // The balance is now 700. Buying at 600 leaves 100, equips hair 2 and opens UIUnlocked.
        currency.Collect(Currency.coin, 200);
        World.Click("UIShop/pricePanel/btnBuy");
        Assert.Equal(100, currency.GetCurrency(Currency.coin));
        Assert.True(characters.IsEquipted(Atlas.hair, 2));
        Assert.Equal("AFRO", World.Text("UIUnlocked/txtItem"));
        Assert.Equal("Equipted", World.Text("UIShop/content/2/txtPrice"));
        World.Click("UIUnlocked/btnClose");

        // Tapping an owned cell equips it for free and hides the price panel.
        World.Click("UIShop/content/0");
        Assert.True(characters.IsEquipted(Atlas.hair, 0));
        Assert.False(World.At("UIShop/pricePanel").activeSelf);
        Assert.Equal(100, currency.GetCurrency(Currency.coin));

        // 100 + 150 = 250. Selecting skin 1 and then switching to the face tab hides the price
        // panel, so Engine.Click on Buy returns false and nothing is charged.
        currency.Collect(Currency.coin, 150);
        World.Click("UIShop/tabs/skin");
        World.Click("UIShop/content/1");
        World.Click("UIShop/tabs/face");
        Assert.False(World.At("UIShop/pricePanel").activeSelf);
        Assert.False(Engine.Click(World.At("UIShop/pricePanel/btnBuy")));
        Assert.Equal(250, currency.GetCurrency(Currency.coin));
        Assert.False(characters.IsUnlocked(Atlas.face, 1));
        World.Click("UIShop/tabs/skin");
        World.Click("UIShop/content/1");
        // Back on skin 1, the buy costs 200 and leaves 50 of the 250.
        World.Click("UIShop/pricePanel/btnBuy");
        Assert.Equal(1, characters.GetPlayerData().skin);
        Assert.Equal(50, currency.GetCurrency(Currency.coin));
    }

    [Fact]
    public void ShopAndGymTipsShowHpThenPowerAndCritThenStun()
    {
        using World world = new World();
        world.Main();
        World.Click("UILeage/btnShop");
        // The first shop visit shows the HP tip. Dismissing it makes the next visit show the power
        // tip instead.
        Assert.True(World.At("UIShop/hpTutorial").activeSelf);
        Assert.False(World.At("UIShop/powerTutorial").activeSelf);
        World.Click("UIShop/hpTutorial/btnOk");
        Assert.False(World.At("UIShop/hpTutorial").activeSelf);
        World.Click("UIShop/btnClose");
        World.Click("UILeage/btnShop");
        Assert.True(World.At("UIShop/powerTutorial").activeSelf);
        World.Click("UIShop/btnClose");

        // The gym does the same with two tips: crit on the first visit, then stun on the next.
        World.Click("UILeage/btnGym");
        Assert.True(World.At("UIGym/critTutorial").activeSelf);
        World.Click("UIGym/btnBack");
        World.Click("UILeage/btnGym");
        Assert.True(World.At("UIGym/stunTutorial").activeSelf);
        Assert.False(World.At("UIGym/critTutorial").activeSelf);
    }

    [Fact]
    public void GymUpgradePaysRaisesTheRateAndThePriceAndRefusesWhenShort()
    {
        using World world = new World();
        world.Main();
        PlayerData data = World.Find<CharacterManager>().GetPlayerData();
        CurrencyManager currency = World.Find<CurrencyManager>();
        // 120 coins cover one crit upgrade at 100 but not a second one at 150.
        currency.Collect(Currency.coin, 120);
        World.Click("UILeage/btnGym");
        World.Click("UIGym/btnCritUpgrade");
        Assert.Equal("100", World.Text("UIGym/txtPrice"));
        // While the crit upgrade is selected, the stun upgrade button is hidden.
        Assert.False(World.At("UIGym/btnStunUpgrade").activeSelf);

        // 120 − 100 = 20 coins. The rate goes to 11 and the price goes from 100 to 150. The bar
        // shows 11/100 = 0.11.
        World.Click("UIGym/btnUpgrade");
        Assert.Equal(20, currency.GetCurrency(Currency.coin));
        Assert.Equal(11, data.critRate);
        Assert.Equal(150, data.critPrice);
        Assert.Equal("150", World.Text("UIGym/txtPrice"));
        Assert.Equal("11%", World.Text("UIGym/crit/txtCrit"));
        Assert.Equal(0.11f, Fill("UIGym/crit/imgCrit"), 3);

        // After 1.1 seconds, a tap with 20 coins against a price of 150 changes neither the coins
        // nor the rate.
        Engine.Run(1.1f);
        World.Click("UIGym/btnUpgrade");
        Assert.Equal(20, currency.GetCurrency(Currency.coin));
        Assert.Equal(11, data.critRate);

        // With the rate forced to 100 and enough coins, an upgrade leaves the rate at 100, yet the
        // price still rises from 150 to 225.
        data.critRate = 100;
        currency.Collect(Currency.coin, 200);
        World.Click("UIGym/btnUpgrade");
        Assert.Equal(100, data.critRate);
        Assert.Equal(225, data.critPrice);

        // The first Back leaves the crit view, which shows the stun button again. The second Back
        // closes the gym.
        World.Click("UIGym/btnBack");
        Assert.True(World.At("UIGym/btnStunUpgrade").activeSelf);
        World.Click("UIGym/btnBack");
        Assert.Null(Dialog<UIGym>.Instance);
    }

    [Fact]
    public void SettingsSaveVolumesAndTheRatingOpensTheStoreFromMinStoreRate()
    {
        using World world = new World();
        world.Main();
        World.Click("UILeage/btnSetting");
        // Setting a slider's value changes the AudioManager volume at once, with no other step.
        World.At("UISetting/sldMusic").GetComponent<Slider>().value = 0.4f;
        World.At("UISetting/sldSound").GetComponent<Slider>().value = 0.7f;
        Assert.Equal(0.4f, World.Find<AudioManager>().GetMusic().volume);
        Assert.Equal(0.7f, World.Find<AudioManager>().GetSound().volume);

        // Tapping star4 stores a rating of 3, opens no URL and makes the lower stars
        // non-interactable.
        World.Click("UISetting/rating/stars/star4");
        Assert.Equal(3, World.Find<GameManager>().GetRated());
        Assert.Empty(Recorder.Urls);
        Assert.False(World.At("UISetting/rating/stars/star3").GetComponent<Button>().interactable);
        // The fifth star is the one here that records GameConfig.storeLink as an opened URL,
        // exactly once.
        World.Click("UISetting/rating/stars/star5");
        Assert.Equal(new[] { GameConfig.storeLink }, Recorder.Urls);
        World.Click("UISetting/btnClose");

        // Loading Main again reads back the saved volumes and the rating from the fifth star, now
        // 4.
        world.Main();
        Assert.Equal(0.4f, World.Find<AudioManager>().GetMusic().volume);
        Assert.Equal(0.7f, World.Find<AudioManager>().GetSound().volume);
        Assert.Equal(4, World.Find<GameManager>().GetRated());
    }

    [Fact]
    public void MenusKeptWhenClosedRunOneHandlerATapAndKeepTheirRowsWhenReopened()
    {
        using World world = new World();
        world.Main();
        CharacterManager characters = World.Find<CharacterManager>();
        CurrencyManager currency = World.Find<CurrencyManager>();
        currency.Collect(Currency.coin, 1000);
        // Keep makes a dialog hide instead of being destroyed, so reopening it reuses the same
        // object and its existing rows.
        World.Keep<UILeage>();
        World.Click("UILeage/btnGym");
        World.Keep<UIGym>();
        World.Click("UIGym/btnCritUpgrade");
        World.Click("UIGym/btnUpgrade");
        World.Click("UIGym/btnBack");
        World.Click("UIGym/btnBack");
        World.Click("UILeage/btnGym");
        World.Click("UIGym/btnCritUpgrade");
        World.Click("UIGym/btnUpgrade");
        // If the reused dialog ran its handler twice, these numbers would be off. 1000 − 100 − 150
        // = 750 coins, and the rate goes from 10 to 12 after two upgrades.
        Assert.Equal(12, characters.GetPlayerData().critRate);
        Assert.Equal(750, currency.GetCurrency(Currency.coin));
        World.Click("UIGym/btnBack");
        World.Click("UIGym/btnBack");

        World.Click("UILeage/btnShop");
        World.Keep<UIShop>();
        World.Click("UIShop/btnClose");
        World.Click("UILeage/btnShop");
        World.Click("UIShop/content/1");
        World.Click("UIShop/pricePanel/btnBuy");
        // Shop cell 1 costs 200, which takes 750 to 550.
        Assert.Equal(550, currency.GetCurrency(Currency.coin));
        World.Click("UIUnlocked/btnClose");
        World.Click("UIShop/btnClose");

        World.Click("UILeage/coins/btnPurchase");
        World.Keep<UIPurchase>();
        World.Click("UIPurchase/btnClose");
        World.Click("UILeage/coins/btnPurchase");
        // The reopened purchase dialog still lists three packs, not a doubled list.
        Assert.Equal(3, Cells("UIPurchase"));
        World.Click("UIPurchase/btnClose");

        for (int season = 1; season <= 2; season++)
        {
            // Five calls to AddPoint(true) end a season. Closing and reshowing the league, then
            // one frame, opens the reward dialog.
            for (int i = 0; i < 5; i++) characters.AddPoint(true);
            World.Click("UILeage/btnClose");
            UILeage.Show();
            Engine.Step();
            // The reward dialog is kept only in the first season, so the second season reopens the
            // kept instance.
            if (season == 1) World.Keep<UILeageReward>();
            World.Click("UILeageReward/btnClose");
            World.Click("UIUnlocked/btnClose");
        }
        // Together the two seasons add 4000 coins to 550.
        Assert.Equal(4550, currency.GetCurrency(Currency.coin));
        Assert.Equal(6, World.At("UILeage/grid").transform.childCount - 1);
        // No errors were recorded during any of the reopenings.
        Assert.Empty(Recorder.Errors);
    }

    [Fact]
    public void CoinPacksGrantOnlyWhatTheStorePaysFor()
    {
        using World world = new World();
        world.Main();
        CurrencyManager currency = World.Find<CurrencyManager>();
        World.Click("UILeage/coins/btnPurchase");
        Assert.Equal(3, Cells("UIPurchase"));
        Assert.Equal("1000", World.Text("UIPurchase/content/0/txtValue"));
        Assert.Equal("$0.99", World.Text("UIPurchase/content/0/txtPrice"));
        Assert.False(World.At("UIPurchase/content/0/icoRemoveAds").activeSelf);
        Assert.Equal("15K", World.Text("UIPurchase/content/2/txtValue"));
        Assert.True(World.At("UIPurchase/content/2/icoRemoveAds").activeSelf);

        // PayNext makes the store pay for the next purchase. World resets it to false for each
        // test.
        Store.PayNext = true;
        World.Click("UIPurchase/content/2");
        Assert.Equal(15000, currency.GetCurrency(Currency.coin));
        Assert.True(World.Find<GameManager>().IsRemoveAds());
        Assert.Equal("MANY COLLECTED", World.Text("UIUnlocked/txtNote"));
        World.Click("UIUnlocked/btnClose");

        // The store does not pay for this second tap, so the balance stays at 15000 and no dialog
        // opens.
        World.Click("UIPurchase/content/0");
        Assert.Equal(15000, currency.GetCurrency(Currency.coin));
        Assert.Null(Dialog<UIUnlocked>.Instance);
        World.Click("UIPurchase/btnClose");
        // Three seconds run before the league's coin label is read, which shows 15000 as "15K".
        Engine.Run(3);
        Assert.Equal("15K", World.Text("UILeage/coins"));
    }

    [Fact]
    public void APressedButtonGrowsAndClicks()
    {
        using World world = new World();
        world.Main();
        ButtonEffector effector = World.At("UILeage/btnShop").GetComponent<ButtonEffector>();
        // Pressing the button scales it to 1.25 and records the click sound. Releasing it restores
        // the scale to 1.
        effector.OnPointerDown(new PointerEventData(null));
        Assert.Equal(1.25f, effector.transform.localScale.x);
        Assert.Contains("sound: sfxClick", Recorder.Sounds);
        effector.OnPointerUp(new PointerEventData(null));
        Assert.Equal(1f, effector.transform.localScale.x);
    }
}
