/*
 * Runs the game's title, in-game and result screens, and the store, credit, pause, quit and
 * rate-us popups, by moving RectTransforms and fading images with DOTween tweens. Awake publishes
 * the instance and subscribes to GameManager events, and those handlers call SetUIStats with a
 * panel index. The chosen panel plays its Loaded(true) intro, while any other enabled panel plays
 * its Loaded(false) exit and deactivates itself when its last tween completes. Buttons stay
 * disabled through SetButtons while an intro runs and are re-enabled from OnComplete callbacks.
 * Pause and quit store Time.timeScale, set it to zero and restore it on close, which is why their
 * tweens use SetUpdate(true).
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Events;

using Facebook.Unity;

/// <summary>
/// Scene-wide UI controller that holds inspector references to every animated element, reached from
/// elsewhere through the static Instance.
/// </summary>
public class UIManager : MonoBehaviour
{

    #region SerializeField
    /// <summary>
    /// Read in SetOverlayText, where it supplies the colour of the overlay bonus text.
    /// </summary>
    public StoreManager storeManager;
    public RectTransform QuitPanel;
    public RectTransform QuitText;
    /// <summary>
    /// Static so the Escape handler in Update can flip it; SetQuitPanel keeps it in step with the
    /// panel's active state.
    /// </summary>
    public static bool quitPanelIsOn = false;

    /// <summary>
    /// The four coin labels below map to SetCoinText indices 0 (title), 1 (store), 2 (in-game) and
    /// 3 (result).
    /// </summary>
    public Text Title_CoinText;
    public Text Store_CoinText;
    public Text Ingame_CoinText;
    public Text Result_CoinText;

    #region Static Variables

    /// <summary>
    /// Assigned in Awake, so it is null until this component has woken; if several instances exist,
    /// the last one to wake is kept.
    /// </summary>
    public static UIManager Instance;

    /// <summary>
    /// Index 0 is the title panel, 1 the in-game panel and 2 the result panel, matching the switch
    /// in SetUIStats.
    /// </summary>
    public UIPanels[] Panels;

    [Header("Main")]
    public Transform mainCam;
    /// <summary>
    /// Only the y component is read: DoMoveCamera raises the camera to 8.45 for play and lowers it
    /// to mainCamOutPos.y (7) for the title.
    /// </summary>
    Vector3 mainCamDefaultPos = new Vector3(4.5f, 8.45f, -10.0f);
    Vector3 mainCamOutPos = new Vector3(4.5f, 7, -10);
    /// <summary>
    /// Disabled while the title intro plays and re-enabled when the high score text finishes
    /// sliding in.
    /// </summary>
    public Button[] MainButtons;
    public Text HighScoreText;
    public Transform UIBG;
    public RectTransform StartButton;
    public RectTransform StoreButton;
    public RectTransform CreditButton;
    public RectTransform FBLikeButtons;
    public RectTransform YoutubeButtons;
    public RectTransform MoreGamesButtons;

    //Credit

    public RectTransform CreditPanel;

    public Image Credit_BG;
    public Text Credit_Text;
    public RectTransform Credit_Button;
    //STORE

    public RectTransform StorePanel;
    public Image Store_GridBoxBG;
    public Image Store_BackgroundImage;
    public RectTransform Store_Close;
    public RectTransform Store_StoreTitleImage;
    public RectTransform Store_BackgroundPanel;
    /// <summary>
    /// Disabled during the store's slide-in and slide-out, then enabled when the background panel's
    /// bounce completes.
    /// </summary>
    public Button[] storeButtons;
    public RectTransform Store_RestoreButton;
    public Button Store_NOAdsButton;
    public Button Store_DoubleCoinButton;
    /// <summary>
    /// Objects hidden once No Ads is owned; PurchaseNoADSCallback toggles all of them together.
    /// </summary>
    public Transform[] Store_WhenNoadsPurchased;
    /// <summary>
    /// Same role as Store_WhenNoadsPurchased, but for the double coin purchase.
    /// </summary>
    public Transform[] Store_DoublePurchased;
    public Text Store_NoADSText;
    public Text Store_DoublePurchaseText;

    //Rateus Panel
    public RectTransform RateUsPanel;
    public RectTransform RateUsText;
    //INGAME

    [Header("Ingame")]
    //GO, Start Image
    public Image DownBGImage;
    public RectTransform FightImage;


    //Pause

    public RectTransform PausePanel;
    public RectTransform PauseButton;

    //Other

    public Button[] IngameButtons;
    public RectTransform MyScoreTextBox;
    public RectTransform TargetScoreTextBox;
    public Text MyScoreText;
    public Text TargetScoreText;
    public Text StageText;
    public Text StageTextShadow;
    public Image OverlayBG;
    public Image OverlayImage;
    public Image OverlayImageBG;
    public Text OverlayText;
    public Text OverlayDmgText;
    public Text OverlayBonusText;
    public Text OverlayCOMBOText;
    public Text OverlayDAMAGEText;
    public Sprite[] OverlayImages;
    public Image SoundImage;
    public Sprite[] soundImages;
    public Image BGMSoundImage;

    /// <summary>
    /// Score labels jump to 2.5 times their size and shrink back to 1 over 0.3 s on each update.
    /// </summary>
    Vector3 bigger = Vector3.one * 2.5f;

    public Image Pause_BG;
    public RectTransform Pause_text;
    public RectTransform Pause_homeButton;
    public RectTransform Pause_sfxButton;
    public RectTransform Pause_bgmButton;
    public RectTransform Pause_xButton;
    public RectTransform Pause_WarningPanel;

    #endregion
    #region Result
    [Header("Result")]
    public RectTransform RewardCoinsHead;
    public RectTransform[] RewardCoinsRect;
    public Rigidbody2D[] RewardCoins;
    public RectTransform ClearCoinsHead;
    public RectTransform[] ClearCoinsRect;
    public Rigidbody2D[] ClearCoins;
    public RectTransform Result_BigPanel;
    public Button RewardButtonbtn;
    public RectTransform RewardButton;
    public Button[] ResultButtons;
    public Text ResultStageText;
    public Text ResultBestStageText;

    public Transform[] ResultPanels;

    public Image Result_BG;
    public RectTransform[] Result_GameOverImages;
    public RectTransform Result_NextButton;
    public RectTransform Result_HomeButton;
    public RectTransform Result_RateusButton;
    public RectTransform Result_LeaderboardButton;
    #endregion
    #endregion
    #region Const
    /// <summary>
    /// Overlay Y pairs: the In values are snapped to on show, and the Out values are tweened to on
    /// hide, so each element drops 50 units while fading (image 30 to -20, text -250 to -300,
    /// damage text -350 to -400).
    /// </summary>
    float OverlayImageOutY = -20f;
    float OverlayImageInY = 30f;
    float OverlayTextOutY = -300f;
    float OverlayTextInY = -250f;
    float OverlayTextOutDmgY = -400f;
    float OverlayTextInDmgY = -350f;
    /// <summary>
    /// Alpha starts at zero so DOFade(1) in Panel_InGameLoaded fades the stage text in without
    /// changing its RGB.
    /// </summary>
    Color stageColor = new Color(1.0f, 0.74f, 0.08f, 0.0f);
    Color stageShadowColor = new Color(0, 0, 0, 0f);
    /// <summary>
    /// True from the start of the in-game intro until the stage text fade ends, and for as long as
    /// the pause panel is open.
    /// </summary>
    public bool needWating = false;
    /// <summary>
    /// One transparent colour per overlay element, filled in Awake and applied in ShowOverlay in
    /// this order: BG, image, text, damage text, combo text, image BG, DAMAGE text.
    /// </summary>
    Color[] outColors = new Color[7];
    /// <summary>
    /// Title loads to skip before the rate-us panel appears: the first four calls to
    /// CountAndSetRateUsPanel count it down from 4 to 0, and the fifth shows the panel.
    /// </summary>
    int rateusCount = 4;

    #endregion
    #region LocalVariables

    /// <summary>
    /// Time scale saved by the quit panel; the pause panel uses savedTime, so the two popups store
    /// their values separately.
    /// </summary>
    float tempTime;
    float savedTime;
    /// <summary>
    /// While true, Update ignores the Escape key, so the quit panel cannot be toggled.
    /// </summary>
    public static bool AntiKeyDown;

    #endregion
    #region Transforms

    /// <summary>
    /// Cached lazily by SetMyScoreText and SetEnemyScoreText on first use.
    /// </summary>
    private Transform myScoreTp;
    private Transform targetScoreTp;
    #endregion
    #region Awake
    /// <summary>
    /// The fade-out colours are built from the overlay elements' colours at wake time, so those
    /// colours must already be set in the scene; only their alpha is replaced.
    /// </summary>
    void Awake()
    {
        Instance = this;
        GameManager.OnJoinGame += OnJoinGame;
        GameManager.OnStartGame += OnStartGame;
        GameManager.OnGameFinished += OnGameFinished;
        GameManager.OnSceneReset += OnSceneReset;
        outColors[0] = new Color(OverlayBG.color.r, OverlayBG.color.g, OverlayBG.color.b, 0);
        outColors[1] = new Color(OverlayImage.color.r, OverlayImage.color.g, OverlayImage.color.b, 0);
        outColors[2] = new Color(OverlayText.color.r, OverlayText.color.g, OverlayText.color.b, 0);
        outColors[3] = new Color(OverlayDmgText.color.r, OverlayDmgText.color.g, OverlayDmgText.color.b, 0);
        outColors[4] = new Color(OverlayCOMBOText.color.r, OverlayCOMBOText.color.g, OverlayCOMBOText.color.b, 0);
        outColors[5] = new Color(OverlayImageBG.color.r, OverlayImageBG.color.g, OverlayImageBG.color.b, 0);
        outColors[6] = new Color(OverlayDAMAGEText.color.r, OverlayDAMAGEText.color.g, OverlayDAMAGEText.color.b, 0);
    }

    #endregion
    #region Update
    // Update is called once per frame
    void Update()
    {
        // Skips all Escape handling while AntiKeyDown is set.
        if (AntiKeyDown) return;
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            // Escape toggles the quit panel, opening it when closed and closing it when open.
            SetQuitPanel(!quitPanelIsOn);
        }
    }
    #endregion

    /// <summary>
    /// Opening freezes the game by setting timeScale to zero after saving the old value in
    /// tempTime; closing writes tempTime back. Each call plays the button click sound.
    /// </summary>
    public void SetQuitPanel(bool tru)
    {
        QuitPanel.gameObject.SetActive(tru);
        SoundManager.Instance.OnButtonClicked();
        if (tru)
        {
            // Kills any running scale tween first so that repeated opens restart the pop from 2x.
            QuitText.DOKill();
            QuitText.localScale = Vector3.one * 2.0f;
            // SetUpdate(true) runs the tween on unscaled time; without it the pop would stall,
            // because timeScale is set to zero just after.
            QuitText.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutSine).SetUpdate(true);
            quitPanelIsOn = true;
            tempTime = Time.timeScale;
            Time.timeScale = 0.0f;
        }
        else
        {
            quitPanelIsOn = false;
            Time.timeScale = tempTime;
        }
    }


    /// <summary>
    /// Writes DataManager.GOLD into the label chosen by index. Indices 1 to 3 can also pop the
    /// label back from a larger scale, while index 0 ignores doAni. An index outside 0 to 3 does
    /// nothing.
    /// </summary>
    public void SetCoinText(int index, bool doAni)
    {
        switch (index)
        {
            case 0:
                Title_CoinText.text = string.Format("{0}", DataManager.GOLD);
                break;

            case 1:
                Store_CoinText.text = string.Format("{0}", DataManager.GOLD);
                if (doAni)
                {
                    Store_CoinText.gameObject.transform.DOKill();
                    Store_CoinText.gameObject.transform.localScale = Vector3.one * 1.5f;
                    Store_CoinText.gameObject.transform.DOScale(Vector3.one, 0.3f);
                }
                break;

            case 2:
                Ingame_CoinText.text = string.Format("{0}", DataManager.GOLD);
                if (doAni)
                {
                    Ingame_CoinText.gameObject.transform.DOKill();
                    // With double coins owned, the in-game pop starts at 2.25 instead of 1.5.
                    Ingame_CoinText.gameObject.transform.localScale = DataManager.DoubleCoin ? Vector3.one * 2.25f : Vector3.one * 1.5f;
                    Ingame_CoinText.gameObject.transform.DOScale(Vector3.one, 0.3f);
                }
                break;

            case 3:
                Result_CoinText.text = string.Format("{0}", DataManager.GOLD);
                if (doAni)
                {
                    Result_CoinText.gameObject.transform.DOKill();
                    Result_CoinText.gameObject.transform.localScale = Vector3.one * 1.5f;
                    Result_CoinText.gameObject.transform.DOScale(Vector3.one, 0.3f);
                }
                break;

        }
    }

    void OnStartGame()
    {
        SetUIStats(1);
    }

    void OnGameFinished()
    {

    }

    /// <summary>
    /// A non-zero saved stage sends the player straight to the in-game panel (1); otherwise the
    /// title panel (0) is shown.
    /// </summary>
    void OnJoinGame()
    {
        var isContinue = !DataManager.SavedStage.Equals(0);
        if (isContinue)
        {
            SetUIStats(1);
        }
        else
        {
            SetUIStats(0);
        }
    }

    void OnSceneReset()
    {
        SetUIStats(0);
    }

    /// <summary>
    /// CurrentStage is zero-based, so a CurrentStage of 0 is shown as "STAGE 1"; the same string
    /// goes to the label and its shadow.
    /// </summary>
    public void SetStageText()
    {
        string str = string.Format("STAGE {0}", StageManager.Instance.CurrentStage + 1);

        StageText.text = str;
        StageTextShadow.text = str;
    }

    /// <summary>
    /// Runs through every panel. The one at index plays its intro, and every other panel that is
    /// currently enabled plays its exit. Calling this with the panel that is already shown restarts
    /// its intro. An index with no matching panel closes every enabled panel and opens none.
    /// </summary>
    public void SetUIStats(int index)
    {
        for (int i = 0; i < Panels.Length; i++)
        {
            if (i == index)
            {
                switch (index)
                {
                    case 0:
                        Panels[0].DoActive(true);
                        Panel_TitleLoaded(true);
                        break;
                    case 1:
                        Panels[1].DoActive(true);
                        Panel_InGameLoaded(true);
                        break;
                    case 2:
                        Panels[2].DoActive(true);
                        Panel_ResultLoaded(true);
                        break;
                }
            }
            else if (Panels[i].CurrentEnable)
            {

                if (i == 0) Panel_TitleLoaded(false);
                else if (i == 1) Panel_InGameLoaded(false);
                else if (i == 2) Panel_ResultLoaded(false);
            }
        }
    }
    /// <summary>
    /// Showing kills every overlay tween, fills in the content, resets colours to the transparent
    /// set and fades everything in over 0.5 s. Hiding slides and fades the foreground out in 0.1 s,
    /// while the background takes 0.3 s and is deactivated when it ends. popCount is used only when
    /// showing.
    /// </summary>
    public void ShowOverlay(bool tru, int popCount)
    {
        if (tru)
        {
            float anidur = 0.5f;
            OverlayBG.gameObject.SetActive(true);
            OverlayImageBG.DOKill();
            OverlayBG.DOKill();
            OverlayText.DOKill();
            OverlayImage.DOKill();
            OverlayImage.rectTransform.DOKill();
            OverlayText.rectTransform.DOKill();
            OverlayDmgText.DOKill();
            OverlayCOMBOText.DOKill();
            OverlayDAMAGEText.DOKill();
            OverlayBonusText.DOKill();
            // Content is set before the fade so the first visible frame already shows the new
            // numbers and sprite.
            SetOverlayText(popCount);
            OverlayBG.color = outColors[0];
            OverlayImage.color = outColors[1];
            OverlayText.color = outColors[2];
            OverlayDmgText.color = outColors[3];
            OverlayCOMBOText.color = outColors[4];
            OverlayImageBG.color = outColors[5];
            OverlayDAMAGEText.color = outColors[6];
            // A zero-duration fade makes the bonus text transparent at once, since it has no entry
            // in outColors.
            OverlayBonusText.DOFade(0, 0);
            // Showing only fades; positions snap to the In values, and movement happens only on
            // hide.
            OverlayImage.rectTransform.anchoredPosition = new Vector2(0, OverlayImageInY);
            OverlayImageBG.rectTransform.anchoredPosition = new Vector2(0, OverlayImageInY);
            OverlayText.rectTransform.anchoredPosition = new Vector2(-125, OverlayTextInY);
            OverlayDmgText.rectTransform.anchoredPosition = new Vector2(-125, OverlayTextInDmgY);

            OverlayBG.DOFade(0.7f, anidur);
            OverlayImageBG.DOFade(1, anidur);
            // Foreground items fade over 0.4 s, so they are fully opaque 0.1 s before the
            // background reaches its 0.7 alpha.
            float subDur = anidur - 0.1f;
            OverlayImage.DOFade(1f, subDur);
            OverlayText.DOFade(1f, subDur);
            OverlayDmgText.DOFade(1f, subDur);
            OverlayCOMBOText.DOFade(1f, subDur);
            OverlayDAMAGEText.DOFade(1f, subDur);
            OverlayBonusText.DOFade(1f, subDur);
        }
        else
        {
            float anidur = 0.3f;
            OverlayBG.DOKill();
            OverlayText.DOKill();
            OverlayImage.DOKill();
            OverlayImageBG.DOKill();
            OverlayImage.rectTransform.DOKill();
            OverlayText.rectTransform.DOKill();
            OverlayDmgText.rectTransform.DOKill();
            OverlayDmgText.DOKill();
            OverlayCOMBOText.DOKill();
            OverlayDAMAGEText.DOKill();
            OverlayBonusText.DOKill();
            // The background is the longest hide tween (0.3 s), so deactivating its object on
            // completion happens after every foreground tween has finished.
            OverlayBG.DOFade(0, anidur).OnComplete(() =>
                {
                    OverlayBG.gameObject.SetActive(false);
                });
            // subdur works out to 0.1 s (0.3 - 0.2), so the foreground disappears quickly while
            // the dim background lingers.
            float subdur = anidur - 0.2f;
            OverlayImageBG.rectTransform.DOAnchorPosY(OverlayImageOutY, subdur);
            OverlayImage.rectTransform.DOAnchorPosY(OverlayImageOutY, subdur);
            OverlayImage.DOFade(0f, subdur);
            OverlayText.rectTransform.DOAnchorPosY(OverlayTextOutY, subdur);
            OverlayText.DOFade(0f, subdur);
            OverlayDmgText.rectTransform.DOAnchorPosY(OverlayTextOutDmgY, subdur);
            OverlayDmgText.DOFade(0, subdur);
            OverlayCOMBOText.DOFade(0f, subdur);
            OverlayDAMAGEText.DOFade(0f, subdur);
            OverlayImageBG.DOFade(0, subdur);
            OverlayBonusText.DOFade(0, subdur);
        }
    }

    /// <summary>
    /// popCount is treated as one-based, so mobLevel is popCount - 1. The bonus HP lookup uses that
    /// raw level, while the sprite, bonus level and colour use a level capped at 24, so
    /// OverlayImages needs at least 25 sprites. Example: popCount 30 shows "30" and the bonus HP
    /// for level 29, then uses sprite 24; a bonus level of 3 shows "+30%".
    /// </summary>
    private void SetOverlayText(int popCount)
    {

        int mobLevel = popCount - 1;
        OverlayText.text = string.Format("{0}", popCount);
        OverlayDmgText.text = string.Format("{0}", StageManager.Instance.returnBonusHP(mobLevel));
        if (mobLevel > 24)
        {
            mobLevel = 24;
        }
        int bonus = StageManager.Instance.ReturnBonuslevel(mobLevel);
        OverlayBonusText.text = string.Format("+{0}%", 10 * bonus);
        OverlayImage.sprite = OverlayImages[mobLevel];
        OverlayBonusText.color = storeManager.returnColorOverlay(storeManager.returnGoodsLevel(GameManager.returnInvideIndex(mobLevel, 5)));
        // Resizes the image to match the newly assigned sprite, whose size can differ from one
        // level to the next.
        OverlayImage.SetNativeSize();
    }


    /// <summary>
    /// The intro puts title elements off screen, then tweens them in with OutBack easing and
    /// staggered delays of up to 0.4 s; it also closes the credit and store panels and lowers the
    /// camera. The exit tweens them back out and deactivates panel 0 at the end.
    /// </summary>
    void Panel_TitleLoaded(bool tru)
    {
        MoreGamesButtons.DOKill();
        FBLikeButtons.DOKill();
        YoutubeButtons.DOKill();
        StartButton.DOKill();
        StoreButton.DOKill();
        CreditButton.DOKill();
        HighScoreText.DOKill();
        Title_CoinText.rectTransform.DOKill();
        HighScoreText.rectTransform.DOKill();

        // Called after the DOKills, so on entry the looping spin starts on one freshly reset
        // button, and on exit it kills the spins.
        SetRandomTitleButtons(tru);
        if (tru)
        {
            // ADManager.SetHide is called only when the No Ads purchase is not owned.
            if (!DataManager.NoADS)
                ADManager.Instance.SetHide();
            // Each title load counts toward the rate-us prompt.
            CountAndSetRateUsPanel();
            StageManager.Instance.SetMyDucksPosition(true);
            Instance.SetCoinText(0, false);
            SetButtons(MainButtons, false);
            SetCreditPanel(false);
            SetStorePanel(false);
            DoMoveCamera(false);
            // These off-screen X and Y values are the starting points; the tweens below bring each
            // element to its resting position.
            FBLikeButtons.anchoredPosition = new Vector2(-1310, FBLikeButtons.anchoredPosition.y);
            YoutubeButtons.anchoredPosition = new Vector2(-1000, YoutubeButtons.anchoredPosition.y);
            MoreGamesButtons.anchoredPosition = new Vector2(1200, MoreGamesButtons.anchoredPosition.y);
            Title_CoinText.rectTransform.anchoredPosition = new Vector2(1080, 55);
            StartButton.anchoredPosition = new Vector2(StartButton.anchoredPosition.x, -1410);
            StoreButton.anchoredPosition = new Vector2(StoreButton.anchoredPosition.x, -1690);
            CreditButton.anchoredPosition = new Vector2(-1000, 50);
            HighScoreText.rectTransform.anchoredPosition = new Vector2(HighScoreText.rectTransform.anchoredPosition.x, -50);
            HighScoreText.text = string.Format("BEST STAGE {0}", DataManager.HighScore);
            // This tween ends 0.7 s in (0.2 s delay plus 0.5 s), and only then are the main
            // buttons enabled again.
            HighScoreText.rectTransform.DOAnchorPosY(50, 0.5f).SetEase(Ease.OutSine).SetDelay(0.2f).OnComplete(() =>
                {
                    SetButtons(MainButtons, true);
                });

            Ease easetype = Ease.OutBack;

            MoreGamesButtons.DOAnchorPosX(310, 0.5f).SetEase(easetype).SetDelay(0.4f);
            FBLikeButtons.DOAnchorPosX(-315, 0.5f).SetEase(easetype).SetDelay(0.4f);
            YoutubeButtons.DOAnchorPosX(0, 0.5f).SetEase(easetype).SetDelay(0.2f);
            Title_CoinText.rectTransform.DOAnchorPosX(580, 0.5f).SetEase(easetype).SetDelay(0.2f);
            StartButton.DOAnchorPosY(-300, 0.5f).SetEase(easetype);
            StoreButton.DOAnchorPosY(-600, 0.5f).SetEase(easetype).SetDelay(0.2f);
            CreditButton.DOAnchorPosX(-550, 0.5f).SetEase(easetype).SetDelay(0.3f);

        }
        else
        {
            // Buttons are disabled first so nothing can be pressed during the 0.8 s slide-out.
            StageManager.Instance.SetMyDucksPosition(false);
            Ease easetype = Ease.InBack;
            SetButtons(MainButtons, false);
            FBLikeButtons.DOAnchorPosX(-1000, 0.6f).SetEase(easetype);
            YoutubeButtons.DOAnchorPosX(-1000, 0.6f).SetEase(easetype).SetDelay(0.1f);
            // This tween ends last (0.2 s delay plus 0.6 s = 0.8 s; the other exit tweens end by
            // 0.7 s), so panel 0 is deactivated only after everything has left the screen.
            MoreGamesButtons.DOAnchorPosX(-1000, 0.6f).SetEase(easetype).SetDelay(0.2f).OnComplete(() =>
                {
                    Panels[0].DoDeactive();
                });
            Title_CoinText.rectTransform.DOAnchorPosX(1080, 0.3f).SetEase(Ease.OutSine);
            StartButton.DOAnchorPosY(-1410, 0.5f).SetEase(Ease.OutSine);
            StoreButton.DOAnchorPosY(-1690, 0.5f).SetEase(Ease.OutSine);
            CreditButton.DOAnchorPosX(-1000, 0.5f).SetEase(Ease.OutSine);
            HighScoreText.rectTransform.DOAnchorPosY(-50, 0.5f).SetEase(easetype);
        }
    }
    /// <summary>
    /// Opening fades the backdrop to 0.9 alpha, types the credit text in character by character
    /// with DOText over 0.7 s after a 0.4 s delay, and slides the close button in from x 200 to
    /// -50. Closing kills those tweens and hides the panel at once.
    /// </summary>
    public void SetCreditPanel(bool tru)
    {
        if (tru)
        {
            SoundManager.Instance.OnButtonClicked();
            CreditPanel.gameObject.SetActive(true);
            Credit_BG.color = Color.clear;
            Credit_BG.DOFade(0.9f, 0.5f);
            Credit_Text.text = string.Empty;
            Credit_Text.DOText("MADE BY BELDAVO\n\nALL RIGHTS RESERVED\n\nSOUND\nECONOVATION\nFREESFX\n\n\nTHANK YOU!", 0.7f).SetDelay(0.4f);
            Credit_Button.anchoredPosition = new Vector2(200.0f, -50.0f);
            Credit_Button.DOAnchorPosX(-50, 0.6f).SetEase(Ease.OutBack);
        }
        else
        {
            // The click sound plays only if the panel was visible, so the silent close from
            // Panel_TitleLoaded makes no sound.
            if (CreditPanel.gameObject.activeInHierarchy)
            {
                SoundManager.Instance.OnButtonClicked();
            }
            Credit_Text.DOKill();
            Credit_BG.DOKill();
            Credit_Button.DOKill();
            CreditPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every store tween is killed first, so toggling mid-animation starts from the current
    /// positions. Opening fades the backdrops, drops the background panel with a bounce over 1 s
    /// and enables the buttons when it lands. Closing reverses this and deactivates the panel after
    /// 0.9 s.
    /// </summary>
    public void SetStorePanel(bool tru)
    {
        Store_BackgroundPanel.DOKill();
        Store_Close.DOKill();
        Store_StoreTitleImage.DOKill();
        Store_CoinText.rectTransform.DOKill();
        Store_RestoreButton.DOKill();
        if (tru)
        {
            SoundManager.Instance.OnButtonClicked();
            Instance.SetCoinText(1, false);
            StorePanel.gameObject.SetActive(true);
            SetButtons(storeButtons, false);
            // Refreshes the No Ads and double coin widgets from the saved purchase state each time
            // the store opens.
            PurchaseNoADSCallback(DataManager.NoADS);
            PurchaseDoubleCoinCallback(DataManager.DoubleCoin);

            Store_BackgroundImage.color = Color.clear;
            Store_GridBoxBG.color = Color.clear;
            Store_StoreTitleImage.anchoredPosition = new Vector2(Store_StoreTitleImage.anchoredPosition.x, 350);
            Store_Close.anchoredPosition = new Vector2(Store_Close.anchoredPosition.x, 240);
            Store_BackgroundPanel.anchoredPosition = new Vector2(Store_BackgroundPanel.anchoredPosition.x, 2000);
            Store_CoinText.rectTransform.anchoredPosition = new Vector2(330, -280);
            Store_RestoreButton.anchoredPosition = new Vector2(Store_RestoreButton.anchoredPosition.x, 250);
            Store_GridBoxBG.DOFade(0.9f, 0.4f);
            Store_BackgroundImage.DOFade(0.85f, 0.4f).OnComplete(() =>
                {
                    SoundManager.Instance.OnStorePanelEnable();
                });
            // The title, close and restore items bounce in after 0.8 to 0.9 s, roughly when the
            // background panel has settled.
            Store_StoreTitleImage.DOAnchorPosY(-60, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.9f);
            Store_Close.DOAnchorPosY(-60, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.8f);
            Store_RestoreButton.DOAnchorPosY(-60, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.8f);
            Store_CoinText.rectTransform.DOAnchorPosX(-75, 0.5f).SetEase(Ease.OutBack).SetDelay(1.0f);
            Store_BackgroundPanel.DOAnchorPosY(-325, 1.0f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                SetButtons(storeButtons, true);
            });
        }
        else
        {
            if (StorePanel.gameObject.activeInHierarchy)
            {
                SoundManager.Instance.OnButtonClicked();
            }
            // Refreshes the title coin label on close, since purchases may have changed the gold
            // count.
            Instance.SetCoinText(0, false);
            SetButtons(storeButtons, false);
            Store_GridBoxBG.DOFade(0f, 0.3f);
            // This fade ends at 0.9 s, after the background panel's slide-out (0.2 s delay plus
            // 0.6 s), so the store is deactivated only once everything is out of view.
            Store_BackgroundImage.DOFade(0, 0.4f).SetDelay(0.5f).OnComplete(() =>
                {
                    StorePanel.gameObject.SetActive(false);
                });
            Store_StoreTitleImage.DOAnchorPosY(350, 0.4f).SetEase(Ease.OutSine);
            Store_RestoreButton.DOAnchorPosY(250, 0.4f).SetEase(Ease.OutSine).SetDelay(0.1f);
            Store_Close.DOAnchorPosY(240, 0.4f).SetEase(Ease.OutSine).SetDelay(0.1f);
            Store_BackgroundPanel.DOAnchorPosY(2000, 0.6f).SetEase(Ease.InBack).SetDelay(0.2f);
            Store_CoinText.rectTransform.DOAnchorPosX(330, 0.35f).SetEase(Ease.InBack);
        }
    }

    /// <summary>
    /// Toggles only the Button component, so the buttons stay visible but stop responding to
    /// clicks; an empty array changes nothing.
    /// </summary>
    void SetButtons(Button[] btns, bool tru)
    {
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].enabled = tru;
        }
    }
    /// <summary>
    /// true raises the camera to the play height over 2 s and calls SetTutorial(true) when it
    /// arrives; false lowers it to the title height over 1 s. When the camera is already at the
    /// target height, no camera tween runs and SetTutorial is not called. The UI background moves
    /// in either case.
    /// </summary>
    void DoMoveCamera(bool tru)
    {
        if (tru)
        {
            if (mainCam.position.y != mainCamDefaultPos.y)
            {
                mainCam.DOMoveY(mainCamDefaultPos.y, 2f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        StageManager.Instance.SetTutorial(true);
                    });
            }
            UIBG.DOLocalMoveY(2.05f, 0.6f);
        }
        else
        {
            if (mainCam.position.y != mainCamOutPos.y)
            {
                mainCam.DOMoveY(mainCamOutPos.y, 1f).SetEase(Ease.InBack);
            }
            UIBG.DOLocalMoveY(0.5f, 0.6f);
        }
    }

    /// <summary>
    /// The intro places the score boxes, pause button and coin label off screen, tweens them in,
    /// fades the stage text in and raises the camera. The in-game buttons are enabled once the
    /// pause button lands at 1.6 s (0.8 s delay plus 0.8 s). The exit slides everything out over 1
    /// s and deactivates panel 1.
    /// </summary>
    void Panel_InGameLoaded(bool tru)
    {
        StageText.DOKill();
        StageTextShadow.DOKill();
        PauseButton.DOKill();
        Ingame_CoinText.DOKill();
        if (tru)
        {
            if (!DataManager.NoADS)
                ADManager.Instance.SpawnBanner();
            SetFightImage(false);
            Instance.SetCoinText(2, false);
            SetButtons(IngameButtons, false);
            needWating = true;
            // The score boxes and stage shadow sit at y -150 with No Ads owned, or at -225
            // otherwise.
            float tempHgt = DataManager.NoADS ? -150f : -225f;
            PauseButton.anchoredPosition = new Vector2(-135, PauseButton.anchoredPosition.y);
            MyScoreTextBox.anchoredPosition = new Vector2(-450f, tempHgt);
            TargetScoreTextBox.anchoredPosition = new Vector2(450, tempHgt);
            Ingame_CoinText.rectTransform.anchoredPosition = new Vector2(175, 222);
            StageTextShadow.rectTransform.anchoredPosition = new Vector2(0, tempHgt);
            Ease easetype = Ease.OutBack;
            MyScoreTextBox.DOAnchorPosX(0, 0.7f).SetEase(easetype).SetDelay(0.2f);
            TargetScoreTextBox.DOAnchorPosX(0, 0.7f).SetEase(easetype).SetDelay(0.2f);
            // Clears any overlay left over from an earlier round before play resumes.
            ShowOverlay(false, 0);
            DoMoveCamera(true);
            StageText.color = stageColor;
            StageTextShadow.color = stageShadowColor;
            // needWating is cleared 1.3 s in, when the stage text fade completes.
            StageText.DOFade(1, 0.8f).SetDelay(0.5f).OnComplete(() =>
                {
                    needWating = false;
                });
            Ingame_CoinText.rectTransform.DOAnchorPosX(-35, 0.7f).SetEase(Ease.OutBack);
            PauseButton.DOAnchorPosX(85, 0.8f).SetEase(Ease.OutBack).SetDelay(0.8f).OnComplete(() =>
                {
                    SetButtons(IngameButtons, true);
                });
            StageTextShadow.DOFade(1, 0.8f).SetDelay(0.5f);
        }
        else
        {
            SetButtons(IngameButtons, false);
            MyScoreTextBox.DOAnchorPosX(-450, 1f).SetEase(Ease.InBack);
            TargetScoreTextBox.DOAnchorPosX(450, 1f).SetEase(Ease.InBack);
            PauseButton.DOAnchorPosX(-135, 1f).SetEase(Ease.InBack);
            Ingame_CoinText.rectTransform.DOAnchorPosX(175, 1).SetEase(Ease.InBack);
            StageText.DOFade(0, 1f);
            StageTextShadow.DOFade(0, 1f).OnComplete(() =>
                {
                    Panels[1].DoDeactive();
                });
            // The overlay is hidden only if it is active, so an already hidden overlay does not
            // restart its fade tweens.
            if (OverlayBG.gameObject.activeInHierarchy) ShowOverlay(false, 0);
        }
    }

    /// <summary>
    /// Kills the previous pop before resetting the scale, so rapid score changes restart the pop
    /// from 2.5 rather than stacking tweens.
    /// </summary>
    public void SetMyScoreText(int score)
    {
        if (myScoreTp == null)
            myScoreTp = MyScoreText.transform;
        myScoreTp.DOKill();
        myScoreTp.localScale = bigger;
        myScoreTp.DOScale(Vector3.one, 0.3f);
        MyScoreText.text = string.Format("{0}", score);
    }

    public void SetEnemyScoreText(int score)
    {
        if (targetScoreTp == null)
            targetScoreTp = TargetScoreText.transform;
        targetScoreTp.DOKill();
        targetScoreTp.localScale = bigger;
        targetScoreTp.DOScale(Vector3.one, 0.3f);

        TargetScoreText.text = string.Format("{0}", score);
    }


    /// <summary>
    /// A cleared stage shows panel 0 of ResultPanels and fires the clear-coin burst; a failed stage
    /// shows panel 1 and slides in the reward button. The big panel drops from y 2208 with a
    /// bounce, and the result buttons are enabled when it lands (0.2 s delay plus 1 s).
    /// </summary>
    void Panel_ResultLoaded(bool tru)
    {
        Result_BG.DOKill();
        Result_CoinText.rectTransform.DOKill();

        Result_BigPanel.DOKill();
        if (tru)
        {
            Instance.SetCoinText(3, false);

            SetRewardButton(!StageManager.Instance.isClear);
            SetAllClearCoins(StageManager.Instance.isClear);
            SetButtons(ResultButtons, false);
            RewardCoinsHead.gameObject.SetActive(false);
            // A cleared stage shows CurrentStage and a failed one shows CurrentStage + 1; with
            // CurrentStage 4, that is "STAGE 4" after a clear and "STAGE 5" after a failure.
            ResultStageText.text = string.Format("STAGE {0}", StageManager.Instance.isClear ? StageManager.Instance.CurrentStage : StageManager.Instance.CurrentStage + 1);
            ResultPanels[0].gameObject.SetActive(StageManager.Instance.isClear);
            ResultPanels[1].gameObject.SetActive(!StageManager.Instance.isClear);



            Result_BG.color = Color.clear;
            Result_BG.DOFade(0.8f, 0.5f);




            Result_BigPanel.anchoredPosition = new Vector2(0, 2208);
            Result_BigPanel.DOAnchorPosY(0, 1f).SetEase(Ease.OutBounce).SetDelay(0.2f).OnComplete(() =>
                {

                    SetButtons(ResultButtons, true);
                });
        }
        else
        {
            // The exit resets the break point, the reward button and both coin bursts before
            // sliding away, and deactivates panel 2 once the 0.2 s fade ends.
            StageManager.Instance.SetBreakPoint(false);
            SetRewardButton(false);
            SetAllRewardCoins(false);
            SetAllClearCoins(false);
            SetButtons(ResultButtons, false);
            Result_BigPanel.DOAnchorPosY(2208, 0.2f).SetEase(Ease.OutSine);
            Result_BG.DOFade(0, 0.2f).OnComplete(() =>
                {
                    Panels[2].DoDeactive();
                });
        }
    }

    public void OpenFB()
    {
        SoundManager.Instance.OnButtonClicked();
        Application.OpenURL("https://www.facebook.com/ExampleStudioPage");
    }

    /// <summary>
    /// true plays a click and toggles the sound-effect mute; false only refreshes the icon. Sprites
    /// 0 and 1 are the muted and unmuted effect icons, and 2 and 3 are the music icons, so
    /// soundImages needs at least four entries.
    /// </summary>
    public void SetMute(bool tru)
    {
        if (tru)
        {
            SoundManager.Instance.OnButtonClicked();
            SoundManager.Instance.SetMute();
        }
        SoundImage.sprite = soundImages[SoundManager.muted ? 0 : 1];
        SoundImage.SetNativeSize();
    }

    public void SetBGMMute(bool tru)
    {
        if (tru)
        {
            SoundManager.Instance.OnButtonClicked();
            SoundManager.Instance.SetBGMMute();
        }
        BGMSoundImage.sprite = soundImages[SoundManager.BGMmuted ? 2 : 3];
        BGMSoundImage.SetNativeSize();
    }

    public void OpenYoutube()
    {
        SoundManager.Instance.OnButtonClicked();
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    public void OpenRateUs()
    {
        SoundManager.Instance.OnButtonClicked();
        Application.OpenURL(Enums.AndroidLink);
    }

    public void OpenMoreGames()
    {
        SoundManager.Instance.OnButtonClicked();
        Application.OpenURL("https://play.google.com/store/apps/dev?id=EXAMPLE_DEVELOPER_ID");
    }

    public void ShowLeaderBoard()
    {
        PlayGameServiceManager.Instance.ShowLeaderboardUI();
    }

    /// <summary>
    /// Opening saves Time.timeScale in savedTime, sets it to 0, refreshes the mute icons without
    /// toggling them and animates the buttons in on unscaled time. Closing restores savedTime and
    /// kills the pause tweens. The warning subpanel is hidden in both cases.
    /// </summary>
    public void SetPausePanel(bool tru)
    {
        needWating = tru;
        PauseWarningPanel(false);
        if (tru)
        {
            SoundManager.Instance.OnButtonClicked();
            savedTime = Time.timeScale;
            Time.timeScale = 0;
            PausePanel.gameObject.SetActive(true);
            // Passing false refreshes the icons to match the current mute state without toggling
            // it.
            SetMute(false);
            SetBGMMute(false);
            Pause_BG.color = Color.clear;
            Pause_text.anchoredPosition = new Vector2(0, 400);
            Pause_homeButton.anchoredPosition = new Vector2(0, -80);
            Pause_sfxButton.anchoredPosition = new Vector2(-260, -355);
            Pause_bgmButton.anchoredPosition = new Vector2(260, -355);
            Pause_xButton.anchoredPosition = new Vector2(0, -630);
            // SetUpdate(true) lets these tweens run even though timeScale was just set to 0.
            Pause_text.DOAnchorPosY(500, 0.3f).SetEase(Ease.OutExpo).SetUpdate(true);
            Pause_homeButton.DOAnchorPosY(0, 0.45f).SetEase(Ease.OutBack).SetUpdate(true);
            Pause_sfxButton.DOAnchorPosY(-275, 0.55f).SetEase(Ease.OutBack).SetUpdate(true);
            Pause_bgmButton.DOAnchorPosY(-275, 0.55f).SetEase(Ease.OutBack).SetUpdate(true);
            Pause_xButton.DOAnchorPosY(-550, 0.7f).SetEase(Ease.OutBack).SetUpdate(true);
            Pause_BG.DOFade(0.8f, 0.3f).SetUpdate(true);

        }
        else
        {
            // The click sound plays only if the panel was actually open.
            if (PausePanel.gameObject.activeInHierarchy)
            {
                SoundManager.Instance.OnButtonClicked();
            }
            Time.timeScale = savedTime;
            PausePanel.gameObject.SetActive(false);
            Pause_text.DOKill();
            Pause_homeButton.DOKill();
            Pause_sfxButton.DOKill();
            Pause_bgmButton.DOKill();
            Pause_xButton.DOKill();
            Pause_BG.DOKill();
        }
    }
    #region Purchase_DA
    /// <summary>
    /// When the purchase is owned, the No Ads button is disabled, its linked objects are hidden and
    /// its label changes to the owned text; when it is not owned, all of this is reversed.
    /// </summary>
    public void PurchaseNoADSCallback(bool tru)
    {
        Store_NOAdsButton.enabled = !tru;
        for (int i = 0; i < Store_WhenNoadsPurchased.Length; i++)
        {
            Store_WhenNoadsPurchased[i].gameObject.SetActive(!tru);
        }
        Store_NoADSText.text = tru ? "AWESOME :D" : "          GET ->";
    }

    public void PurchaseDoubleCoinCallback(bool tru)
    {
        Store_DoubleCoinButton.enabled = !tru;
        for (int i = 0; i < Store_DoublePurchased.Length; i++)
        {
            Store_DoublePurchased[i].gameObject.SetActive(!tru);
        }
        Store_DoublePurchaseText.text = tru ? "AWESOME :D" : "          GET ->";
    }
    #endregion
    /// <summary>
    /// Resets the three link buttons to zero rotation, then picks one at random (Random.Range with
    /// ints excludes the upper bound, so 0, 1 or 2) and spins it -360 degrees every 4 s forever.
    /// false kills every tween on the three buttons, including position tweens.
    /// </summary>
    public void SetRandomTitleButtons(bool tru)
    {
        if (tru)
        {
            FBLikeButtons.transform.localRotation = Quaternion.Euler(0, 0, 0);
            YoutubeButtons.transform.localRotation = Quaternion.Euler(0, 0, 0);
            MoreGamesButtons.transform.localRotation = Quaternion.Euler(0, 0, 0);
            switch (Random.Range(0, 3))
            {
                case 0:
                    {
                        FBLikeButtons.DORotate(new Vector3(0, 0, -360), 4f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                    }
                    break;
                case 1:
                    {
                        YoutubeButtons.DORotate(new Vector3(0, 0, -360), 4f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                    }
                    break;
                case 2:
                    {

                        MoreGamesButtons.DORotate(new Vector3(0, 0, -360), 4f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                    }
                    break;
            }
        }
        else
        {

            FBLikeButtons.DOKill();
            YoutubeButtons.DOKill();
            MoreGamesButtons.DOKill();
        }
    }
    #region Result_DA
    /// <summary>
    /// Shows the reward coin burst, pops the result coin label and plays the reward sound, then
    /// retracts the reward button.
    /// </summary>
    public void ADSCallback()
    {

        SetAllRewardCoins(true);
        Instance.SetCoinText(3, true);
        SoundManager.Instance.OnRewardSuccess();
        SetRewardButton(false);
    }
    /// <summary>
    /// true places the button at x 300 and bounces it to 0 after 0.5 s; false disables its Button
    /// component and slides it back to x 300.
    /// </summary>
    public void SetRewardButton(bool tru)
    {
        if (tru)
        {
            RewardButton.anchoredPosition = new Vector2(300, -100);
            RewardButton.DOAnchorPosX(0, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBounce);
        }
        else
        {
            RewardButtonbtn.enabled = false;
            RewardButton.DOAnchorPosX(300, 0.4f).SetEase(Ease.OutSine);
        }
    }

    /// <summary>
    /// Toggles the clear-coin container and starts the coroutine that launches or resets the coins.
    /// </summary>
    void SetAllClearCoins(bool tru)
    {
        ClearCoinsHead.gameObject.SetActive(tru);
        StartCoroutine(delayShootClear(tru));
    }
    /// <summary>
    /// Launching makes each coin a dynamic body at a random x in ±600, y -100, with a spin of up to
    /// 720 degrees per second and an upward speed of 30 to 60, waiting 0.02 s of scaled time
    /// between coins. Resetting makes every coin kinematic and stacks them at (0, -100).
    /// ClearCoinsRect must be at least as long as ClearCoins, since both arrays are read with the
    /// same index.
    /// </summary>
    IEnumerator delayShootClear(bool tru)
    {
        if (tru)
        {
            float defaultY = -100;
            for (int i = 0; i < ClearCoins.Length; i++)
            {
                ClearCoins[i].bodyType = RigidbodyType2D.Dynamic;
                ClearCoinsRect[i].anchoredPosition = new Vector2(Random.Range(-600.0f, 600.0f), defaultY);
                ClearCoins[i].angularVelocity = Random.Range(-720, 720);
                ClearCoins[i].velocity = new Vector2(Random.Range(-2.0f, 2.0f), Random.Range(30.0f, 60.0f));
                yield return new WaitForSeconds(0.02f);
            }
        }
        else
        {
            Vector2 temppos = new Vector2(0, -100);
            for (int i = 0; i < ClearCoins.Length; i++)
            {
                ClearCoins[i].bodyType = RigidbodyType2D.Kinematic;
                ClearCoinsRect[i].anchoredPosition = temppos;
            }
        }
    }
    void SetAllRewardCoins(bool tru)
    {
        RewardCoinsHead.gameObject.SetActive(tru);
        StartCoroutine(delayShoot(tru));
    }

    /// <summary>
    /// Works like delayShootClear, but the coins start higher (y 150) with a small spin and a low
    /// upward speed of 0 to 2, so they mostly fall. RewardCoinsRect must match RewardCoins in
    /// length.
    /// </summary>
    IEnumerator delayShoot(bool tru)
    {
        if (tru)
        {
            float defaultY = 150;
            for (int i = 0; i < RewardCoins.Length; i++)
            {
                RewardCoins[i].bodyType = RigidbodyType2D.Dynamic;
                RewardCoinsRect[i].anchoredPosition = new Vector2(Random.Range(-600.0f, 600.0f), defaultY);
                RewardCoins[i].angularVelocity = Random.Range(-45, 45);
                RewardCoins[i].velocity = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(0.0f, 2.0f));
                yield return new WaitForSeconds(0.02f);
            }
        }
        else
        {
            Vector2 temppos = new Vector2(0, 150);
            for (int i = 0; i < RewardCoins.Length; i++)
            {
                RewardCoins[i].bodyType = RigidbodyType2D.Kinematic;
                RewardCoinsRect[i].anchoredPosition = temppos;
            }
        }
    }
    #endregion
    #region ETC_DA

    /// <summary>
    /// Opening always clicks; closing clicks only if the warning panel was visible, so the silent
    /// hide done by SetPausePanel makes no sound.
    /// </summary>
    public void PauseWarningPanel(bool tru)
    {
        if (tru)
        {
            SoundManager.Instance.OnButtonClicked();
        }
        else
        {
            if (Pause_WarningPanel.gameObject.activeInHierarchy)
            {
                SoundManager.Instance.OnButtonClicked();
            }
        }
        Pause_WarningPanel.gameObject.SetActive(tru);
    }

    #endregion

    /// <summary>
    /// Gold and upgrade data are saved before Application.Quit.
    /// </summary>
    public void DoQuit()
    {
        DataManager.SaveGold();
        DataManager.SavePlayerUpgradeData();
        Application.Quit();
    }

    /// <summary>
    /// Returns at once if the player has already rated. Otherwise it decrements rateusCount while
    /// it is above 0, and from the fifth call on it shows the panel.
    /// </summary>
    public void CountAndSetRateUsPanel()
    {
        if (DataManager.DidRateUs)
        {
            return;
        }
        if (rateusCount > 0)
        {
            rateusCount--;
            Debug.Log(rateusCount);
        }
        else
        {
            SetRateUsPanel(true);
        }
    }

    /// <summary>
    /// Showing the panel also calls DataManager.SaveRateUs, then pops the text from 2x after a 0.3
    /// s delay.
    /// </summary>
    public void SetRateUsPanel(bool tru)
    {
        RateUsPanel.gameObject.SetActive(tru);
        if (tru)
        {
            DataManager.SaveRateUs();
            Transform tp = RateUsText.gameObject.transform;
            tp.DOKill();
            tp.localScale = Vector3.one * 2f;
            tp.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutSine).SetDelay(0.3f);
        }
    }

    public void OpenRateUsByPanel()
    {
        Application.OpenURL(Enums.AndroidLink);
        SetRateUsPanel(false);
    }

    Vector2 defaultFightImagePos = new Vector2(0, -430);
    /// <summary>
    /// Stamps the fight image: it scales from 3x to 1x with a bounce over 0.3 s, shakes for 1 s,
    /// then calls itself with false, which fades the dim backdrop out and hides the image. The
    /// DOKill at entry cancels any pending scale-then-shake chain when the method is called again.
    /// </summary>
    public void SetFightImage(bool tru)
    {
        FightImage.DOKill();
        if (tru)
        {
            SoundManager.Instance.OnStamp();
            FightImage.gameObject.SetActive(true);
            FightImage.anchoredPosition = defaultFightImagePos;
            Transform tp = FightImage.gameObject.transform;
            tp.localScale = Vector3.one * 3;
            SetDownBGImage(true);
            tp.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    tp.DOShakePosition(1, 100, 30, 360).OnComplete(() =>
                        {
                            SetFightImage(false);
                        });
                });

        }
        else
        {
            SetDownBGImage(false);
            FightImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Showing fades the backdrop from clear to 0.7 alpha over 0.7 s; hiding fades it to 0 over 0.2
    /// s and deactivates it on completion. DOKill first stops an earlier fade from later
    /// deactivating a freshly shown backdrop.
    /// </summary>
    public void SetDownBGImage(bool tru)
    {
        DownBGImage.DOKill();
        if (tru)
        {
            DownBGImage.gameObject.SetActive(true);
            DownBGImage.color = Color.clear;
            DownBGImage.DOFade(0.7f, 0.7f);
        }
        else
        {
            DownBGImage.DOFade(0, 0.2f).OnComplete(() =>
                {
                    DownBGImage.gameObject.SetActive(false);
                });
        }
    }
}
