using UnityEngine;

public class GameConfig : MonoBehaviour
{
    public static string storeLink = "google.com.vn";

    public static float revivalTime = 10;
    public static float originTime = 1;
    public static float maxValue = 100;

    /// <summary>
    /// distance x and y on game play field
    /// </summary>
    public static float startRange = 15.5f;

    /// <summary>
    /// force push of player
    /// </summary>
    public static float playerPower = 35;
    
    /// <summary>
    /// enemy power
    /// </summary>
    public static float enemyPower = 350;
    
    /// <summary>
    /// collision power
    /// </summary>
    public static float collisionPower = 25;
    
    /// <summary>
    /// allow collision active with wall
    /// </summary>
    public static float collisionDuration = 0.25f;
    
    /// <summary>
    /// match per 60 seconds
    /// </summary>
    public static float matchDuration = 60;
    
    /// <summary>
    /// player use point to upgrade
    /// </summary>
    public static int upgradePercent = 1;
    
    /// <summary>
    /// how many star player should rate for app
    /// </summary>
    public static int minStoreRate = 5;

    /// <summary>
    /// player will receiver X asset per match
    /// </summary>
    public static int matchReward = 50;

    /// <summary>
    /// when win league player receive Y asset
    /// </summary>
    public static int leagueReward = 2000;

    /// <summary>
    /// we will add X point after player win a match
    /// </summary>
    public static int matchPoint = 3;

    /// <summary>
    /// Gameplay tuning shared as static fields; changing them affects saved-progress math such as
    /// points and prices.
    /// </summary>
    public static int matchShowAds = 3;
    
    public static string GetCurrency(double num) {
        return GameUtilities.Currencies.Convert(num);
    }
}
