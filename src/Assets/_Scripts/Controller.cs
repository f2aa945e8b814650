/*
 * Keeps the player's progress in KTPlayerPrefs integer entries: upgradeable stats and their
 * prices, currency, per-enemy kill counts, adventure stars and unlocks, and a few cycling
 * counters. Init must run first; it starts AdManager and, on first run only, writes starting
 * stats, prices and the reward video value. Every integer entry goes through GetValue and
 * SetValue, while game type, battle type, the adventure number and the ad flags live only in
 * static fields for the session.
 */
using System;
using UnityEngine;

public static class Controller {
    /// <summary>
    /// When true, AdManager neither fetches nor shows interstitials.
    /// </summary>
    public static bool isProVersion = false;
    /// <summary>
    /// Read by AdManager's interstitial listener: when an interstitial becomes available while this
    /// is true, it is shown and the flag is cleared, so one starting ad plays.
    /// </summary>
    public static bool canPlayStartingAd = false;

    /// <summary>
    /// Selects the adventure that GetAdventuresData describes; values outside 1 to 12 give an empty
    /// definition.
    /// </summary>
    public static int adventureNumber = 0;
    public static bool shouldSwitchToUpgrades = false;
    

    /// <summary>
    /// Guards Init so the ad setup and the first-run check happen once per session.
    /// </summary>
    private static bool isInitialized;
    /// <summary>
    /// Storage keys for each saved value; changing one makes the value saved under the old key
    /// unreachable.
    /// </summary>
    private static string strengthKey = "Sqwedas";
    private static string speedKey = "Spdddasdsadas";
    private static string staminaKey = "St;sadlwpadoasp";
    private static string firstRunKey = "Frjasdksajdaskjkj";
    private static string killsKey = "Kkalsdklasdkasl";
    private static string currencyKey = "Mlksdlasksalklk";
    private static string totalCurrencyKey = "Tkasldasjdasj";
    private static string strengthUpgradePrice = "Spdasl;dsalksadkl";
    private static string speedUpgradePrice = "St;dsalksadkl";
    private static string staminaUpgradePrice = "Sm;dsalksadkl";
    private static string rainKey = "Rkawldsak";
    private static string playerAttackKey = "PAalsdkasldjsa";
    private static string dayTimeKey = "dKTlwadjkasjaskjd";
    private static string levelKey = "Llaskdladaslj";
    private static string combinationKey = "CKsakdlaslx;;;;";
    private static string gamePlayCountKey = "GPKaldlwl;llk";
    private static string rewardVideoKey = "RVKlasdpqwell;;l;l";

    public static int battleEnemyCount = 3;

    public static int maxAdventures = 12;

    /// <summary>
    /// Each upgrade adds these amounts to the stored stat; together with the starting values they
    /// fix the 1 to 10 point scale in GetPoints.
    /// </summary>
    static int strengthIncreaseValue = 6;
    static int speedIncreaseValue = 2;
    static int staminaIncreaseValue = 100;

    static int strengthStartingValue = 20;
    static int speedStartingValue = 30;
    static int staminaStartingValue = 400;

    /// <summary>
    /// Price written for an upgrade whose stored price is still 0, which Init does on first run.
    /// </summary>
    static int upgradesStartingPrice = 100;

    /// <summary>
    /// Session-only selections, not saved between runs.
    /// </summary>
    static Constants.GameType gameType;
    static Constants.EnemyType battleType;

    /// <summary>
    /// Counts plays in saved data; UpdateGamePlayCount adds one per call.
    /// </summary>
    public static int GetGamePlayCount() {
        return GetValue(gamePlayCountKey);
    }

    public static void UpdateGamePlayCount() {
        SetValue(gamePlayCountKey, GetGamePlayCount() + 1);
    }

    /// <summary>
    /// Cycles the stored value 0, 1, 2, 0; a value already above 2 also wraps to 0.
    /// </summary>
    public static void UpdateCombinationValue()
    {
        int value = GetCombinationValue();
        value++;
        if (value > 2)
        {
            value = 0;
        }
        SetValue(combinationKey, value);
    }

    public static int GetCombinationValue()
    {
        return GetValue(combinationKey);
    }

    public static void SetGameType(Constants.GameType type) {
        gameType = type;
    }

    public static Constants.GameType GetGameType() {
        return gameType;
    }

    public static void SetBattleType(Constants.EnemyType type) {
        battleType = type;
    }

    public static Constants.EnemyType GetBattleType() {
        return battleType;
    }

    public static int GetDayTimeValue()
    {
        return GetValue(dayTimeKey);
    }

    /// <summary>
    /// Advances the stored value through 0 to 3 and back to 0, e.g. 3 becomes 4 and is wrapped to
    /// 0.
    /// </summary>
    public static void SetDayTimeValue()
    {
        int value = GetDayTimeValue();
        value++;
        if (value > 3)
        {
            value = 0;
        }
        SetValue(dayTimeKey, value);
    }

    public static int GetPlayerAttackType()
    {
        return GetValue(playerAttackKey);
    }

    /// <summary>
    /// Toggles between 0 and 1: a stored 0 becomes 1 and any other value becomes 0.
    /// </summary>
    public static void SetPlayerAttackType()
    {
        int type = 0;
        if(GetValue(playerAttackKey) == 0)
        {
            type = 1;
        }
        SetValue(playerAttackKey, type);
    }

    public static int GetRainCount()
    {
        return GetValue(rainKey);
    }

    /// <summary>
    /// Adds one per call; EffectsHandler reads the count before calling this to decide on rain.
    /// </summary>
    public static void SetRainCount()
    {
        SetValue(rainKey, GetValue(rainKey) + 1);
    }

    public static int GetRewardVideoValue()
    {
        return GetValue(rewardVideoKey);
    }

    /// <summary>
    /// Steps the reward amount 0, 100, 200, 400, 600, 800, 1000 and then leaves it there; Init
    /// calls this on first run, so the first stored amount is 100.
    /// </summary>
    public static void UpdateRewardVideoValue()
    {
        int value = GetRewardVideoValue();
        if (value == 0)
        {
            value = 100;
        }
        else if (value == 100)
        {
            value = 200;
        }
        else if (value < 1000)
        {
            value += 200;
        }

        SetValue(rewardVideoKey, value);
    }

    public static int GetStrengthUpgradePrice()
    {
        return GetValue(strengthUpgradePrice);
    }

    public static int GetSpeedUpgradePrice()
    {
        return GetValue(speedUpgradePrice);
    }

    public static int GetStaminaUpgradePrice()
    {
        return GetValue(staminaUpgradePrice);
    }

    public static int GetStrengthPoints()
    {
        return GetPoints(GetStrength(), strengthIncreaseValue, strengthStartingValue);
    }

    public static int GetSpeedPoints()
    {
        return GetPoints(GetSpeed(), speedIncreaseValue, speedStartingValue);
    }

    public static int GetStaminaPoints()
    {
        return GetPoints(GetStamina(), staminaIncreaseValue, staminaStartingValue);
    }

    /// <summary>
    /// Raises the stat by its step, then doubles its price, so each purchase makes the next one
    /// cost twice as much.
    /// </summary>
    public static void UpdateStrength()
    {
        SetStrength(strengthIncreaseValue + GetStrength());
        UpdateStrengthUpgradePrice();
    }

    public static void UpdateSpeed()
    {
        SetSpeed(speedIncreaseValue + GetSpeed());
        UpdateSpeedUpgradePrice();
    }

    public static void UpdateStamina()
    {
        SetStamina(staminaIncreaseValue + GetStamina());
        UpdateStaminaUpgradePrice();
    }

    /// <summary>
    /// type is used as a number in the key; GetKills builds the key the same way, so the two
    /// formulas must stay identical or counts are lost.
    /// </summary>
    public static void UpdateKills(int type, int units)
    {
        string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();

        SetValue(key, units + GetValue(key));
    }

    /// <summary>
    /// Stores stars under the same level key used for unlock markers, replacing any -1 marker.
    /// </summary>
    public static void SetAventureStars(int level, int stars)
    {
        string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
        SetValue(key, stars);
    }

    /// <summary>
    /// Writes -1 as an unlocked-but-unplayed marker only when the level's value is still 0 and the
    /// level is not 1, so earned stars are never overwritten.
    /// </summary>
    public static void UnlockAdventure(int level)
    {
        if (!IsAdventureUnlocked(level))
        {
            string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
            SetValue(key, -1);
        }        
    }

    public static bool IsAdventureUnlocked(int level)
    {
        string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
        int val = GetValue(key);
        // Any nonzero value (stars or the -1 marker) counts as unlocked, and level 1 is unlocked
        // from the start.
        if (val != 0 || level == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// May return -1 for a level that was unlocked but has no stars yet.
    /// </summary>
    public static int GetLevelStars(int level)
    {
        string key = levelKey + levelKey.GetHashCode() + level + level.GetHashCode();
        return GetValue(key);
    }

    /// <summary>
    /// Negative units spend currency: the balance drops, but the lifetime total only grows from
    /// positive amounts. Starting from zero, +50 then -30 leaves a balance of 20 and a total of 50.
    /// </summary>
    public static void UpdateCurrency(int units)
    {
        SetValue(currencyKey, units + GetCurrency());
        if (units > 0)
        {
            SetValue(totalCurrencyKey, units + GetTotalCurrency());
        }
    }


    public static int GetTotalKills()
    {
        int total = 0;
        // Covers enemy types 1 to 9, kEnemyGazelle through kEnemyCheetah, leaving out kEnemyNone.
        for (int i = 1; i <= 9; i ++ )
        {
            total += GetKills(i);
        }
        return total;
    }

    public static int GetCurrency()
    {
        return GetValue(currencyKey);
    }

    public static int GetTotalCurrency()
    {
        return GetValue(totalCurrencyKey);
    }

    public static int GetKills(int type)
    {
        string key = killsKey + killsKey.GetHashCode() + type + type.GetHashCode();
        return GetValue(key);
    }

    /// <summary>
    /// Has a side effect: when the stored string is null or empty it writes a marker, so a later
    /// call returns false; only Init calls it.
    /// </summary>
    static bool IsFirstRun()
    {
        string val = KTPlayerPrefs.GetString(firstRunKey);
        if (val == null || val.Equals(string.Empty))
        {
            KTPlayerPrefs.SetString(firstRunKey, "asdlsdkasdsa");
            return true;
        }
        return false;
    }

    static void UpdateStrengthUpgradePrice()
    {
        DoubleAmount(strengthUpgradePrice, GetStrengthUpgradePrice());
    }

    static void UpdateSpeedUpgradePrice()
    {
        DoubleAmount(speedUpgradePrice, GetSpeedUpgradePrice());
    }

    static void UpdateStaminaUpgradePrice()
    {
        DoubleAmount(staminaUpgradePrice, GetStaminaUpgradePrice());
    }

    /// <summary>
    /// Maps a stat to points: strength 20 gives (0/6)+1 = 1, strength 38 gives (18/6)+1 = 4, and
    /// anything from 74 up is capped at 10. Integer division drops partial steps.
    /// </summary>
    static int GetPoints(int currentValue, int increaseValue, int startingValue)
    {
        int returnValue = (((currentValue - startingValue) / increaseValue) + 1);
        if(returnValue > 10)
        {
            returnValue = 10;
        }
        return returnValue;
    }

    /// <summary>
    /// An unset price of 0 becomes the starting price of 100; otherwise it doubles, e.g. 100, 200,
    /// 400.
    /// </summary>
    static void DoubleAmount(string key, int val)
    {
        if (val == 0)
        {
            SetValue(key, upgradesStartingPrice);
        }
        else
        {
            SetValue(key, val * 2);
        }
    }

    static void SetStrength(int units)
    {
        SetValue(strengthKey, units);
    }

    static void SetSpeed(int units)
    {
        SetValue(speedKey, units);
    }

    static void SetStamina(int units)
    {
        SetValue(staminaKey, units);
    }

    

    static void SetValue(string key, int val)
    {
        KTPlayerPrefs.SetInt(key, val);
    }    

    static int GetValue(string key)
    {
        return KTPlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// On first run, the reward video value goes from 0 to 100, the stats take their starting
    /// values, and each unset price goes to 100 through DoubleAmount.
    /// </summary>
    public static void Init()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            AdManager.Init();
            if (IsFirstRun())
            {
                UpdateRewardVideoValue();
                SetStrength(strengthStartingValue);
                SetSpeed(speedStartingValue);
                SetStamina(staminaStartingValue);

                UpdateSpeedUpgradePrice();
                UpdateStrengthUpgradePrice();
                UpdateStaminaUpgradePrice();
            }
        }
    }

    /// <summary>
    /// Stamina doubles as the game time value; it starts at 400, and each upgrade adds 100.
    /// </summary>
    public static int GetGameTime()
    {
        return GetStamina();
    }

    public static int GetStrength()
    {
        return GetValue(strengthKey);
    }

    public static int GetSpeed()
    {
        return GetValue(speedKey);
    }

    public static int GetStamina()
    {
        return GetValue(staminaKey);
    }

    /// <summary>
    /// Builds the goal for adventureNumber, so set that field first. Unmatched numbers fall to
    /// default and give empty text, one kill count of 0 against kEnemyNone (the array default), no
    /// bonus and kExtraNone.
    /// </summary>
    public static Constants.AdventuresData GetAdventuresData()
    {
        string heading = string.Empty;
        string description = string.Empty;
        int[] killCount = new int[1];
        int bonus = 0;
        int extraCount = 0;
        Constants.EnemyType[] targetType = new Constants.EnemyType[1];
        Constants.ExtraType extraType = Constants.ExtraType.kExtraNone;
        
        switch (adventureNumber)
        {
            case 1:
                heading = "The Hunt Begins";
                description = "Kill 2 Gazelle";
                killCount[0] = 2;
                bonus = 200;
                targetType[0] = Constants.EnemyType.kEnemyGazelle;
                break;
            case 2:
                heading = "Zebra Hunt";
                description = "Kill 2 Zebras";
                killCount[0] = 2;
                bonus = 400;
                targetType[0] = Constants.EnemyType.kEnemyZebra;
                break;
            case 3:
                heading = "Zebra and Antelope";
                description = "Kill 2 Zebras and 2 Gazelles";
                // Two-target adventure: both arrays are replaced with length 2 and kept in
                // matching order.
                killCount = new int[2];
                killCount[0] = 2;
                killCount[1] = 2;
                bonus = 400;
                targetType = new Constants.EnemyType[2];
                targetType[0] = Constants.EnemyType.kEnemyZebra;
                targetType[1] = Constants.EnemyType.kEnemyGazelle;
                break;
            case 4:
                heading = "Find your Mate";
                description = "Find a Hyena";
                killCount[0] = 1;
                bonus = 400;
                targetType[0] = Constants.EnemyType.kEnemyHyena;
                extraType = Constants.ExtraType.kExtraHyena;
                break;
            case 5:
                heading = "Baby Warthog";
                description = "Kill a Baby Warthog";
                killCount[0] = 1;
                bonus = 600;
                targetType[0] = Constants.EnemyType.kEnemyWarthog;
                extraType = Constants.ExtraType.kExtraBabyWarthog;
                break;
            case 6:
                heading = "Baby Elephant";
                description = "Kill a baby Elephant";
                killCount[0] = 1;
                bonus = 800;
                targetType[0] = Constants.EnemyType.kEnemyElephant;
                extraType = Constants.ExtraType.kExtraBabyElephant;
                break;
            case 7:
                heading = "Hyena";
                description = "Take down 2 Hyenas";
                killCount[0] = 2;
                bonus = 800;
                targetType[0] = Constants.EnemyType.kEnemyHyena;
                break;
            case 8:
                heading = "Big Elephant";
                description = "Kill a Big Elephant";
                killCount[0] = 1;
                bonus = 800;
                targetType[0] = Constants.EnemyType.kEnemyElephant;
                // Adventures 8 to 10 use kExtraCount together with a nonzero extraCount.
                extraCount = 4;
                extraType = Constants.ExtraType.kExtraCount;
                break;
            case 9:
                heading = "Rhino Takedown";
                description = "Kill a Big Rhino";
                killCount[0] = 1;
                bonus = 800;
                targetType[0] = Constants.EnemyType.kEnemyRhino;
                extraCount = 3;
                extraType = Constants.ExtraType.kExtraCount;
                break;
            case 10:
                heading = "Rhino Takedown";
                description = "Kill 2 Rhinos";
                killCount[0] = 2;
                bonus = 800;
                targetType[0] = Constants.EnemyType.kEnemyRhino;
                extraCount = 3;
                extraType = Constants.ExtraType.kExtraCount;
                break;
            case 11:
                heading = "Takeover a Hyena Pride";
                description = "You must kill the Hyena to take over his pride.";
                killCount[0] = 1;
                // The last two adventures give no bonus.
                bonus = 0;
                targetType[0] = Constants.EnemyType.kEnemyHyena;
                extraType = Constants.ExtraType.kExtraSpecialHyena;
                break;
            case 12:
                heading = "Defend Your Pride";
                description = "You must defend your pride against 2 attacking Hyena";
                killCount[0] = 2;
                bonus = 0;
                targetType[0] = Constants.EnemyType.kEnemyHyena;
                extraType = Constants.ExtraType.kExtraSpecialHyena;
                extraCount = 2;
                break;
            default:
                break;
        }


	    Constants.AdventuresData data = new Constants.AdventuresData(heading, description, killCount, bonus, targetType, extraType, extraCount);
        return data;
    }


}
