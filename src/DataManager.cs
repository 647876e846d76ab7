/*
 * Keeps the player's persistent progress in static obscured fields and mirrors each one to
 * ObscuredPrefs under a key equal to its field name. Awake loads the values and keeps the object
 * alive across scene loads. Other scripts read and change the static fields directly, then call
 * the matching Save or Set method to write them out. A stage in progress is stored as a stage
 * number plus per-monster entries, and a saved stage of 0 means there is nothing to resume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// SetHighScore raises this and reports each new best to the leaderboard.
    /// </summary>
    public static ObscuredInt HighScore;
    public static ObscuredBool NoADS;
    public static ObscuredBool DoubleCoin;
    public static ObscuredInt GOLD;
    public static ObscuredBool DidTutorial;
    public static ObscuredBool DidRateUs;
    public static ObscuredInt Upgrade_1_5;
    public static ObscuredInt Upgrade_5_10;
    public static ObscuredInt Upgrade_10_15;
    public static ObscuredInt Upgrade_15_20;
    public static ObscuredInt Upgrade_20_25;
    

    public static ObscuredInt SavedStage;
    public static ObscuredInt SavedMobCount;
    /// <summary>
    /// Filled by LoadUserData with each saved monster's MyMobIndex, matched to MobHPS by index.
    /// </summary>
    public static ObscuredInt[] MobLevels;
    public static ObscuredInt[] MobHPS;
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        LoadData();
    }
    public void LoadData()
    {
        HighScore = ObscuredPrefs.HasKey("HighScore") == true ? ObscuredPrefs.GetInt("HighScore") : 0;

        NoADS = ObscuredPrefs.HasKey("NoADS") ? ObscuredPrefs.GetBool("NoADS") : false;

        DoubleCoin = ObscuredPrefs.HasKey("DoubleCoin") ? ObscuredPrefs.GetBool("DoubleCoin") : false;

        DidTutorial = ObscuredPrefs.HasKey("DidTutorial") ? ObscuredPrefs.GetBool("DidTutorial") : false;

        DidRateUs = ObscuredPrefs.HasKey("DidRateUs") ? ObscuredPrefs.GetBool("DidRateUs") : false;

        // A missing key starts new players at Enums.DefaultGold instead of 0.
        GOLD = ObscuredPrefs.HasKey("GOLD") ? ObscuredPrefs.GetInt("GOLD") : Enums.DefaultGold;

        Upgrade_1_5 = ObscuredPrefs.HasKey("Upgrade_1_5") ? ObscuredPrefs.GetInt("Upgrade_1_5") : 0;
        Upgrade_5_10 = ObscuredPrefs.HasKey("Upgrade_5_10") ? ObscuredPrefs.GetInt("Upgrade_5_10") : 0;
        Upgrade_10_15 = ObscuredPrefs.HasKey("Upgrade_10_15") ? ObscuredPrefs.GetInt("Upgrade_10_15") : 0;
        Upgrade_15_20 = ObscuredPrefs.HasKey("Upgrade_15_20") ? ObscuredPrefs.GetInt("Upgrade_15_20") : 0;
        Upgrade_20_25 = ObscuredPrefs.HasKey("Upgrade_20_25") ? ObscuredPrefs.GetInt("Upgrade_20_25") : 0;

        LoadUserData();

    }
    public static void SetNoAds()
    {
        NoADS = true;
        ObscuredPrefs.SetBool("NoADS", NoADS);
       
    }
    public static void SetHighScore(int Score)
    {
        // The prefs write below runs even when the score is not a new best, rewriting the stored
        // value unchanged.
        if (Score > HighScore)
        {
            HighScore = Score;
            // The report is skipped inside PlayGameServiceManager when no user is signed in.
            PlayGameServiceManager.Instance.ReportLeaderBoardScore(HighScore);
            
        }

        ObscuredPrefs.SetInt("HighScore", HighScore);
    }
    public static void SavePlayerUpgradeData()
    {
        ObscuredPrefs.SetInt("Upgrade_1_5", Upgrade_1_5);
        ObscuredPrefs.SetInt("Upgrade_5_10", Upgrade_5_10);
        ObscuredPrefs.SetInt("Upgrade_10_15", Upgrade_10_15);
        ObscuredPrefs.SetInt("Upgrade_15_20", Upgrade_15_20);
        ObscuredPrefs.SetInt("Upgrade_20_25", Upgrade_20_25);
        
    }
    public static void SaveGold()
    {
        ObscuredPrefs.SetInt("GOLD", GOLD);
    }
    public static void OnPurchasedNoADS()
    {
        NoADS = true;

        ObscuredPrefs.SetBool("NoADS", true);

        // The UI is told after the flag is saved, then the ad manager is asked to hide.
        UIManager.Instance.PurchaseNoADSCallback(NoADS);
        ADManager.Instance.SetHide();
    }
    public static void OnPurchasedDoubleCoin()
    {
        DoubleCoin = true;
        ObscuredPrefs.SetBool("DoubleCoin", true);
        UIManager.Instance.PurchaseDoubleCoinCallback(DoubleCoin);
    }
    public static void SaveTutorial()
    {
        DidTutorial = true;
        ObscuredPrefs.SetBool("DidTutorial", DidTutorial);
    }
    public static void SaveRateUs()
    {
        DidRateUs = true;
        ObscuredPrefs.SetBool("DidRateUs", DidRateUs);
    }
    public static void SaveUserStageData(int currentStage,List<Monster> mobInfos)
    {
        ObscuredPrefs.SetInt("SavedStage", currentStage);
        // The count is saved so LoadUserData knows how many indexed keys to read back; keys look
        // like MobLevels0, MobHPS0, MobLevels1 and so on. Entries past this count from a longer
        // earlier save stay in prefs but are never read.
        ObscuredPrefs.SetInt("SavedMobCount", mobInfos.Count);

        for (int i = 0; i < mobInfos.Count; i++)
        {
            ObscuredPrefs.SetInt("MobLevels"+i, mobInfos[i].MyMobIndex);
            ObscuredPrefs.SetInt("MobHPS" + i, mobInfos[i].myHP);
        }

    }
    public static void LoadUserData()
    {

        SavedStage= ObscuredPrefs.HasKey("SavedStage")?ObscuredPrefs.GetInt("SavedStage") : 0;
        // 0 is the no-save marker: both a missing key and GameManager.OnGameHome writing 0 end
        // here. This leaves SavedMobCount, MobLevels and MobHPS at their earlier values, which
        // means null arrays on first load.
        if(SavedStage.Equals(0))
        {
            Debug.Log("세이브 데이타 없음");
            return;
        }

        SavedMobCount = ObscuredPrefs.HasKey("SavedMobCount") ? ObscuredPrefs.GetInt("SavedMobCount") : 0;
        // Fresh arrays are sized to the stored count, so a missing count gives empty arrays.
        MobLevels= new ObscuredInt[SavedMobCount];
        MobHPS = new ObscuredInt[SavedMobCount];
        for (int i = 0; i < SavedMobCount; i++)
        {
            MobLevels[i]= ObscuredPrefs.HasKey("MobLevels" + i) ? ObscuredPrefs.GetInt("MobLevels" + i) : 0;
            MobHPS[i] = ObscuredPrefs.HasKey("MobHPS" + i) ? ObscuredPrefs.GetInt("MobHPS" + i) : 0;
        }
    }

    public void OnApplicationQuit()
    {

        SavePlayerUpgradeData();

        ObscuredPrefs.SetInt("HighScore", HighScore);
    }
}
