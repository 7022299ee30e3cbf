/*
 * Holds the per-session game state: score, coins, the countdown timer and handles to camera
 * components on the main camera. Awake caches those components and the saved coin total, and
 * SetNewGame resets the player flags, time scale, timer, coin and score labels and the camera at
 * the start of each map. Score and coin changes are written to PlayerPrefs and shown through the
 * labels on PageManager's GamePage. The countdown coroutine kills the player when time runs out.
 */
using System;
using UnityEngine;
using System.Collections;

public class ManagerController : MonoBehaviour
{
    public static ManagerController Instance;
    public TileSprite TileSprite;
    public LayerMask GroundCheck;

    /// <summary>
    /// Camera boundary, forward-focus and speed-based zoom components, found on Camera.main in
    /// Awake.
    /// </summary>
    [HideInInspector] public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries bound;
    [HideInInspector] public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DForwardFocus focus;
    [HideInInspector] public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DSpeedBasedZoom zoom;


    public int MaxPlayTime = 300;
    [HideInInspector] public int CoundDownTime;
    [HideInInspector] public int Score;
    [HideInInspector] public int Coin;
    private Coroutine _countTime;


    void Awake()
    {
        Instance = this;
        bound = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries>();
        focus = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DForwardFocus>();
        zoom = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DSpeedBasedZoom>();
        Coin = PlayerPrefs.GetInt("Coin");
    }

    void Start()
    {
        ManagerAds.ShowBannerAds(CheckCanShowAds());
    }


    /// <summary>
    /// Score and coins are reloaded from PlayerPrefs, so what was earned carries across maps.
    /// </summary>
    public void SetNewGame()
    {
        Player.Instance.HitCheckPoint = false;
        Player.Instance.CanContinue = true;
        Time.timeScale = 1;
        CoundDownTime = MaxPlayTime;
        ViewTimeCountDown();
        StartCountDown();
        SetCoin(PlayerPrefs.GetInt("Coin"));
        SetScore(PlayerPrefs.GetInt("Score"));
        ResetCamera();
    }

    /// <summary>
    /// Orthographic half-width in world units: aspect 16/9 with size 3.6 gives 6.4.
    /// </summary>
    public float GetCamSize()
    {
        return Camera.main.aspect*Camera.main.orthographicSize;
    }

    [ContextMenu("Init Bound")]
    public void InitBound(float up, float down, float left, float right)
    {
        bound = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries>();
        bound.LeftBoundary = left;
        bound.TopBoundary = up;
        bound.RightBoundary = right;
        bound.BottomBoundary = down;
    }

    public void ResetCamera()
    {
        // Zoom is turned off before the size is set to 3.6, then the camera is reset.
        zoom.enabled = false;
        Camera.main.orthographicSize = 3.6f;
        focus.ProCamera2D.Reset(true);
    }

    public void SetScore(int score = 0)
    {
        Score = score;
        PageManager.Instance.GamePage.ScoreView.text = Score.ToString();
    }

    /// <summary>
    /// Every 1000 points becomes a coin: score 950 plus 120 gives 1070, so 1 coin is paid and the
    /// score becomes 70.
    /// </summary>
    public void AddScore(int add = 0)
    {
        Score += add;
        if (Score >= 1000)
        {
            var coins = Score/1000;
            Score = Score%1000;
            AddCoin(coins);
            NotificationManager.ShowMessage(coins + " coin from score");
        }
        PageManager.Instance.GamePage.ScoreView.text = Score.ToString();
        PlayerPrefs.SetInt("Score",Score);
    }

    public void SetCoin(int coin = 0)
    {
        Coin = coin;
        PageManager.Instance.GamePage.CoinView.text = Coin.ToString();
    }

    public void AddCoin(int add = 0)
    {
        Coin += add;
        PageManager.Instance.GamePage.CoinView.text = Coin.ToString();
        PlayerPrefs.SetInt("Coin", Coin);
    }

    public void ResetTimeCountDown()
    {
        CoundDownTime = 0;
        PageManager.Instance.GamePage.TimeView.text = CoundDownTime.ToString();
    }

    public void ViewTimeCountDown()
    {
        PageManager.Instance.GamePage.TimeView.text = CoundDownTime.ToString();
    }


    /// <summary>
    /// The old coroutine is stopped first, so only one countdown runs at a time.
    /// </summary>
    public void StartCountDown()
    {
        StopCountDown();
        _countTime = StartCoroutine(CountTime());
    }

    public void StopCountDown()
    {
        if (_countTime != null)
        {
            StopCoroutine(_countTime);
        }

    }

    /// <summary>
    /// Ticks once a second on scaled time, so it pauses while timeScale is 0. When the count
    /// reaches zero or below, each tick calls KillPlayer2 and shows a timeout message until
    /// StopCountDown ends the coroutine.
    /// </summary>
    IEnumerator CountTime()
    {
        var w = new WaitForSeconds(1);
        while (true)
        {
            yield return w;
            CoundDownTime--;
            PageManager.Instance.GamePage.TimeView.text = CoundDownTime.ToString();
            if (CoundDownTime <= 0)
            {
                Player.Instance.KillPlayer2();
                NotificationManager.ShowMessage("Time out!!!");
            }
        }
    }

    public static bool CheckCanShowAds()
    {
        // Ads show unless the "is_remove_ads" preference is 1; it defaults to 0.
        return PlayerPrefs.GetInt("is_remove_ads",0) == 1 ? false : true;
    }

}

/// <summary>
/// Groups three sprites assigned in the inspector.
/// </summary>
[Serializable]
public class TileSprite
{
    public Sprite BonusActiveTile;
    public Sprite BonusUnActiveTile;
    public Sprite HiddenShowTile;
}
