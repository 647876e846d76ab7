/*
 * Holds the game's shared constants, all declared as const fields: starting gold and the gold cap,
 * grid bounds, spawn and exit positions, block sorting layers, shop links and the store product
 * ids.
 */
using UnityEngine;

public class Enums : MonoBehaviour {

    public const int DefaultGold = 100;
    /// <summary>
    /// Upper bound for gold; ADManager.getgold clamps rewards to it.
    /// </summary>
    public const int GOLDMAX = 2000000000;

    public const int GridMinX = 0;
    public const int GridMaxX = 9;
    public const int GridMinY = 0;
    public const int GridMaxY = 9;


    /// <summary>
    /// Left and right x positions between which MainDucks sprites travel.
    /// </summary>
    public const float myMobOutPos = -2.5f;
    public const float EnemyMobOutPos = 11.5f;

    public const int LAYER_BLOCK = 8;

    /// <summary>
    /// Height band that MainDucks maps to sprite scale. Sprites are largest at SpawnMinY and
    /// smallest at SpawnMaxY.
    /// </summary>
    public const float SpawnMinY = 11.5f;
    public const float SpawnMaxY = 15f;
    public const float SpawnCenter = 0f;


    public const int BlockDefaultLayer = -100;
    public const int BlockSelectedLayer = -50;

    public const int INVIDEMAX = 25;
    public const int ALL_BLOCKS_MAX = 100;

    //상점

    public const string FBLink =  "https://www.facebook.com/ExampleGames/?fref=ts";
    public const string YoutubeLink = "https://www.youtube.com/channel/UCexamplechannel0000000000";
    public const string IOSLink = "https://itunes.apple.com/app/examplegame/id1000000000";
    public const string AndroidLink = "https://play.google.com/store/apps/details?id=com.example.puzzlebump";
    public const string AndroidMoreGames = "https://play.google.com/store/apps/dev?id=0000000000000000000";
    public const string IOSMoreGames = "https://itunes.apple.com/developer/id1000000001";

 

    public const string IOS_leaderboard = "puzzlebump_leaderboard";


    /// <summary>
    /// These ids are registered with the store in ADManager.InitializePurchasing and matched as
    /// case labels in GivePurchaseReward. Restore looks up the NoADS and DoubleCoin ids by equal
    /// literals, so a change here has to be made there as well.
    /// </summary>
    public const string UpgradeNoADS = "puzzlebump_noads";

    public const string Upgrade1_5 = "puzzlebump_bronze";
    public const string Upgrade5_10 = "puzzlebump_silver";
    public const string Upgrade10_15 = "puzzlebump_gold";
    public const string Upgrade15_20 = "puzzlebump_platinum";
    public const string Upgrade20_25 = "puzzlebump_dia";
    public const string UpgradeAllPackage = "puzzlebump_all";
    public const string UpgradeDoubleCoin = "puzzlebump_doublecoin";


    public const int ShopDefaultCost = 500;

    public const int ITEM_MAX_COUNT = 5;

    public const int InappPurchaseOffset  = 10;
}
