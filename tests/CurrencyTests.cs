/*
 * Checks that CurrencyManager adds and spends coins, keeps the balance at zero when a payment is
 * larger than it, and writes currency_data.xml so a second manager reads the balance back. It also
 * checks that once a GameManager object exists, Collect no longer writes that file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CurrencyTests
{
    [Fact]
    public void CoinsAreCollectedPaidSavedAndReadBack()
    {
        using World world = new World();
        CurrencyManager currency = new GameObject("CurrencyManager").AddComponent<CurrencyManager>();

        currency.Collect(Currency.coin, 120);
        currency.Pay(Currency.coin, 20);
        Assert.Equal(100, currency.GetCurrency(Currency.coin));
        // Paying 500 out of 100 leaves 0, not -400.
        currency.Pay(Currency.coin, 500);
        Assert.Equal(0, currency.GetCurrency(Currency.coin));
        currency.Collect(Currency.coin, 75);

        Assert.True(File.Exists(world.File("currency_data.xml")));
        CurrencyManager restarted = new GameObject("CurrencyManager").AddComponent<CurrencyManager>();
        Assert.Equal(75, restarted.GetCurrency(Currency.coin));

        new GameObject("GameManager").AddComponent<GameManager>();
        File.Delete(world.File("currency_data.xml"));
        restarted.Collect(Currency.coin, 5);
        Assert.Equal(80, restarted.GetCurrency(Currency.coin));
        Assert.False(File.Exists(world.File("currency_data.xml")));
    }
}
