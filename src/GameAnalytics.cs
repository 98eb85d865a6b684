/*
 * Static helpers that report gameplay events to Unity Analytics as custom events. Each Send method
 * builds a new parameter dictionary, replaces the player or item name with a small integer code
 * from one of two fixed lookup tables, and sends it under one of the four event-name constants. It
 * then logs the returned AnalyticsResult. The tables are only read, so calls share no changing
 * state and can come in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GameAnalytics
{
    public const string EventGameOver = "gameOver";
    public const string EventGetItem = "getItem";
    public const string EventPurchasePlayer = "purchasePlayer";
    public const string EventContinueGame = "continueGame";
    /// <summary>
    /// Maps player names to the integer sent as the "player" parameter, so "PlayerDog" is sent as
    /// 3. A name that is not listed makes the indexer throw KeyNotFoundException before any event
    /// is sent.
    /// </summary>
    private static Dictionary<string, int> htPlayer = new Dictionary<string, int>()
    {
        {"PlayerMountainGoat", 0 },
        {"PlayerTurtle", 1 },
        {"PlayerMallardDuck", 2 },
        {"PlayerDog", 3 },
        {"PlayerSheep", 4 },
        {"PlayerPig", 5 },
        {"PlayerCat", 6 },
        {"PlayerSheepBlack", 7 },
        {"PlayerWoodHorse", 8 },
        {"PlayerCatStripe", 9 },
        {"PlayerDachshund", 10 },
        {"PlayerDuckWater", 11 },
        {"PlayerYellowPig", 12 },
        {"PlayerReindeer", 13 },
        {"PlayerReindeerBrown", 14 },
    };
    /// <summary>
    /// Item-name codes used only by SendGetItem, so "Question" is sent as 3. An unlisted name
    /// throws in the same way as the player table.
    /// </summary>
    private static Dictionary<string, int> htItem = new Dictionary<string, int>()
    {
        {"CoinGold", 0 },
        {"CoinSilver" , 1 },
        {"CoinBronze", 2 },
        {"Question", 3 },
        {"SkipSpring", 4 },
    };

    public static void SendGameOver(string playerName, int score, int steps, int coin)
    {
        // Logs the raw inputs before the lookup, so the name still shows in the log even if the
        // lookup below throws.
        Debug.Log("SendGameOver: " + playerName + " " + score + " " + steps + " " + coin);
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("player", htPlayer[playerName]); // player
        eventData.Add("score", score);
        eventData.Add("steps", steps);
        eventData.Add("coin", coin);
        // The result is only logged, so a failed send neither throws nor retries.
        AnalyticsResult result = Analytics.CustomEvent(EventGameOver, eventData);
        Debug.Log("Analytics: " + result.ToString());
    }

    public static void SendGetItem(string name, int at_step)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("name", htItem[name]); // item
        eventData.Add("at_step", at_step);
        AnalyticsResult result = Analytics.CustomEvent(EventGetItem, eventData);
        Debug.Log("Analytics: " + result.ToString());
    }

    public static void SendPurchasePlayer(string playerNamePurchased, int index, int coin_at)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("player", htPlayer[playerNamePurchased]); // player
        eventData.Add("index", index);
        eventData.Add("coin_at", coin_at);
        AnalyticsResult result = Analytics.CustomEvent(EventPurchasePlayer, eventData);
        Debug.Log("Analytics: " + result.ToString());
    }

    public static void SendContinueGame(string playerName, int score, int steps, int coin)
    {
        // Sends the same four parameters as SendGameOver but under the continue event name, and
        // without the input log line.
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("player", htPlayer[playerName]); // player
        eventData.Add("score", score);
        eventData.Add("steps", steps);
        eventData.Add("coin", coin);
        AnalyticsResult result = Analytics.CustomEvent(EventContinueGame, eventData);
        Debug.Log("Analytics: " + result.ToString());
    }
}
