/*
 * Holds game-wide flow as static UnityAction events. Start raises OnJoinGame, the start and
 * restart buttons raise OnStartGame, and returning home raises OnSceneReset after unpausing and
 * clearing the saved stage. Awake applies device settings and records the canvas size as the
 * screen size for other scripts. Two static helpers compute a whole quotient and a tiered cost.
 */
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : MonoBehaviour
{
    public static UnityAction OnJoinGame;
    public static UnityAction OnStartGame;
    public static UnityAction OnGameFinished;
    public static UnityAction OnSceneReset;


    public static GameSceneStats GameStats;
    public RectTransform canvas;
    public static float ScreenWidth;
    public static float ScreenHeight;

    public static bool isAndroid;
    public static bool GameStarted;
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        // Set before DeviceSetting, because SetScreenResolutionAndroid returns early while this is
        // false.
        isAndroid = true;
        DeviceSetting();
        ScreenWidth = canvas.sizeDelta.x;
        ScreenHeight = canvas.sizeDelta.y;
    }

    void Start()
    {
        if (DataManager.NoADS == false)
            Percent.CrossPromotion.showAds();
        // A subscriber must be attached before Start, because invoking a null event throws.
        OnJoinGame();

    }
    
    public void StartGame()
    {
        SoundManager.Instance.OnButtonClicked();
        OnStartGame();
       
    }
    public void OnGameHome()
    {
        SoundManager.Instance.OnButtonClicked();
        UIManager.Instance.SetPausePanel(false);
        StageManager.Instance.SetBreakPoint(false);
        StageManager.Instance.SetTutorial(false);
        Time.timeScale = 1;
        // Writing 0 marks that there is no stage to resume when DataManager.LoadUserData next
        // runs.
        ObscuredPrefs.SetInt("SavedStage", 0);
        OnSceneReset();
        Debug.Log("cc");
    }
    public void RestartGame()
    {
        SoundManager.Instance.OnButtonClicked();
        
        OnStartGame();
    }

    

    void DeviceSetting()
    {
        QualitySettings.vSyncCount = 0;  // VSync must be disabled
        // The frame cap takes effect because vSyncCount is zero above.
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SetScreenResolutionAndroid();
        Application.backgroundLoadingPriority = ThreadPriority.Low;
    }
    public static void SetScreenResolutionAndroid()
    {
        if (!isAndroid)
            return;
        int width = Screen.width;
        // Screens 1440 pixels wide or more render at half size; for example, 1440x2960 becomes
        // 720x1480 fullscreen.
        if(width >= 1440)
        {
            Screen.SetResolution((int)(Screen.width / 2f), (int)(Screen.height / 2f), true);
        }
       
       
    }

    /// <summary>
    /// Counts how many whole times invideCount fits into count by repeated subtraction; for
    /// example, 7 and 3 give 2. invideCount must be positive for the loop to end.
    /// </summary>
    public static int returnInvideIndex(int count,int invideCount)
    {
        int _invideIndex = count;
        int returnValue = 0;
        while (_invideIndex >= invideCount)
        {
            _invideIndex -= invideCount;
            returnValue++;
        }
        return returnValue;
    }
   
    /// <summary>
    /// Level 0 or below costs firstPurchaseCost. Otherwise it sums currentLevel terms starting at
    /// defaultCost, raising the term by invideAddCost at each nonzero multiple of invideCount. With
    /// level 5, cost 10, invideCount 2 and add 5, that is 10+10+15+15+20 = 70.
    /// </summary>
    public static int returnCost(int currentLevel,int defaultCost,int invideCount,int invideAddCost,int firstPurchaseCost)
    {
        int addCost = 0;
        int value = 0;
        if (currentLevel > 0)
        {
            addCost = defaultCost;
            for (int i = 0; i < currentLevel; i++)
            {
                if (i != 0 && i % invideCount == 0)
                {
                    addCost += invideAddCost;
                }
                value += addCost;
            }
        }
        else
        {
            value = firstPurchaseCost;
        }
        return value;
    }

}
