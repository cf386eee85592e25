/*
 * Holds a coin balance, which is loaded from currency_data.xml each time the component is enabled
 * and saved after every Collect or Pay. Each save also fires an Eventon<CurrencyData> event with
 * the balance, so listeners update even when GameManager blocks the file write.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class CurrencyData {
    public double coin;
}

[Serializable]
public class CurrencyEvent {
    public bool isUpdate;
}

public class CurrencyManager : MonoBehaviour
{
    CurrencyData currencyData;

    private void OnEnable() {
        Load();
    }

    private void Load() {
        currencyData = new CurrencyData {coin = 0};

        // Load Saved currency data file 
        if (File.Exists(PlatformPath.GetPath(PlatformPath.GetPlatform()) + "currency_data.xml"))
        {
            currencyData = XmlPath.GetByPlatform<CurrencyData>("currency_data");
        }
    }

    private void Save() {
        var gameManager = Singleton<GameManager>.Instance;
        if (gameManager == null || gameManager.IsSave()) {
            XmlPath.SetByPlatform("currency_data", currencyData);
        }

        Eventon<CurrencyData>.Trigger(currencyData);
    }

    /// <summary>
    /// Only Currency.coin changes the balance; any other value leaves it unchanged but still saves
    /// and fires the event.
    /// </summary>
    public void Collect(Currency currency, int value) {
        switch (currency) {
            case Currency.coin:
                currencyData.coin += value;
                break;
        }
        Save();
    }

    /// <summary>
    /// The balance is clamped at zero, so paying 50 from 30 coins leaves 0, not -20; nothing checks
    /// beforehand that the balance covers the payment.
    /// </summary>
    public void Pay(Currency currency, double value) {
        switch (currency) {
            case Currency.coin:
                currencyData.coin -= value;
                if (currencyData.coin <= 0) {
                    currencyData.coin = 0;
                }
                break;
        }
        Save();
    }

    public double GetCurrency(Currency currency) {
        var result = 0d;
        switch (currency) {
            case Currency.coin:
                result = currencyData.coin;
                break;
        }
        
        return result;
    }
}
