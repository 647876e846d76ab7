using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;


public class PlayGameServiceManager : MonoBehaviour
{
    public static PlayGameServiceManager Instance;

    void Awake()
    {
        Instance = this;


        //페북 초기화  V7
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }


    }  //페북 초기화  V7

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();

        }
        else
        {
            Debug.Log("Failed t oInitialize the Facebook SDK");
        }
    }  //페북 초기화  V7
    private void Start()
    {
        Login();
    }

    #region 로그인
    private void Login()
    {
        // Create client configuration.
        PlayGamesClientConfiguration config = new
            PlayGamesClientConfiguration.Builder()
                .Build();

        // Initialize and activate the platform
        PlayGamesPlatform.Activate();

        // 로컬 로그인 유저가 인증이 안되었다면
        if (!Social.localUser.authenticated)
        {
            // 로컬 로그인 유저를 인증한다
            Social.localUser.Authenticate((bool success) => {
                if (success)
                    Debug.Log("GPGS Login yesyes");
                else
                    Debug.Log("GPGS Login nonono");
            });
        }
    }

    void HandleAuthenticated(bool success)
    {
        if (success == true)
        {
            // 인증 성공 시 콜백 메소드
            Debug.Log("**** Handle Authenticated Success" + success);
            
        }
        else
        {
            Debug.Log("**** Handle Authenticated FAILED" + success);
        }
    }
    #endregion 로그인

    #region 리더보드
    // ----------------------------------------------------------------
    // ----------------------------------------------------------------
    // 리더보드 점수 기록
    // ----------------------------------------------------------------
    // ----------------------------------------------------------------
    public void ReportLeaderBoardScore(long score)
    {
        // 로컬 로그인 유저가 있을 때
        if (Social.localUser.authenticated)
        {
            // 점수를 구글플레이게임 리더보드에 기록한다
            GooglePlayGames.PlayGamesPlatform.Instance.
            ReportScore(score, GPGSIds.leaderboard_best_stage, 
                (success) => {
                    if (success)
                    {
                        Debug.Log("****GoogleplayService Leaderboard Report Success****");
                    }
                    else
                    {
                        Debug.Log("****GoogleplayService Leaderboard Report Failed****");
                    }
                });
        }
    }

    private void HandleProgressReported(bool success)
    {
        if (success == true)
        {
            // 구글 플레이 게임 리더보드 업데이트 성공시 콜백 메소드
            Debug.Log("**** HandleProgressReported Success" + success);
        }
        else
        {
            Debug.Log("**** HandleProgressReported FAILED" + success);
        }
    }

    // ----------------------------------------------------------------
    // ----------------------------------------------------------------
    // GPGS 내장 UI를 이용한 리더보드 UI 팝업
    // ----------------------------------------------------------------
    // ----------------------------------------------------------------
    public void ShowLeaderboardUI()
    {
        // 로컬 유저 인증 안되어 있을 시
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    // GPGS 유저 리더보드 UI 팝업(보여주기)
                    Social.ShowLeaderboardUI();
                }
            });
            return;
        }

        // GPGS 유저 리더보드 UI 팝업
        Social.ShowLeaderboardUI();
    }

    #endregion 리더보드

}
