/*
 * Loads app, ad and cross-promotion settings from a remote XML API or a bundled fallback and
 * caches them through FileController. It then creates the ad, analytics, notification and
 * more-game components and exposes static show and hide entry points. Awake starts LoadData, and
 * each path of LoadData ends in Init, which reads the cached files back into AppInfor, AdsInfor
 * and Mores. ShowBanner, ShowFull and ShowVideo try GoogleAds first and fall back to OfflineAds or
 * UnityAds. Awake also starts loading a scene, reporting progress through
 * OnLoadingSceneChangeValue.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Text;

public class ManagerAds : AdsBase {
    /// <summary>
    /// ApiDataKey names the bundled XML resource. The other three are FileController file names for
    /// the cached data, and MoreGameKey also names the more-game prefab loaded from Resources in
    /// Init.
    /// </summary>
    private const string ApiDataKey = "ApiData";
    private const string AppInforKey = "AppInfor";
    private const string AdsInforKey = "AdsInfor";
    private const string MoreGameKey = "MoreGame";
    public string UrlAPI = string.Empty;
    public static ManagerAds Instance;

    //Events
    public static Action<float> OnLoadingSceneChangeValue;

    //Datas
#pragma warning disable 0108
    public string MainSceneName;
    public string SecondSceneName;
    public bool UseMoreGame = true;
    public bool UseUnityAds;
    public bool UseAdmobVideo = true;
    public GoogleMobileAds.Api.AdPosition BannerPosition = GoogleMobileAds.Api.AdPosition.Bottom;
    public BannerSize BannerSize = BannerSize.SmartBanner;

    //Live datas
    public AppInfor AppInfor;
    public AdsInfor AdsInfor;
    public bool IsShowBanner = true;
    public bool IsNetworkAvaible = false;
    public List<MoreGameInfor> Mores;

    public GUIStyle InforStyle;

    /// <summary>
    /// Clears PlayerPrefs, including the DateTimeAffer stamp, so the next LoadData takes the
    /// first-run branch. It also deletes the cached data files and the downloaded more-game images.
    /// </summary>
    [ContextMenu("DeleteAllPlayerPref")]
    public void DeleteAllPlayerPref() {
        PlayerPrefs.DeleteAll();
        if (File.Exists(FileController.GetPath("AdsSDK\\Resources\\ApiData"))) {
            File.Delete(FileController.GetPath("AdsSDK\\Resources\\ApiData"));
        }
        if (File.Exists(FileController.GetPath(AppInforKey))) {
            File.Delete(FileController.GetPath(AppInforKey));
        }
        if (File.Exists(FileController.GetPath(AdsInforKey))) {
            File.Delete(FileController.GetPath(AdsInforKey));
        }
        if (File.Exists(FileController.GetPath(MoreGameKey))) {
            File.Delete(FileController.GetPath(MoreGameKey));
        }

        if (Directory.Exists(FileController.GetPath("AdsSDK\\Resources\\MoregameImages"))) {
            string[] files = Directory.GetFiles(FileController.GetPath("AdsSDK\\Resources\\MoregameImages"));
            foreach (var item in files) {
                File.Delete(item);
            }
        }
    }

    /// <summary>
    /// The apiLink text asset is read as alternating key and value lines. For example "android",
    /// url, "ios", url gives two entries. A trailing odd line is ignored by the i + 1 bound, a
    /// repeated key throws from Dictionary.Add, and "\r" is stripped so CRLF files parse too.
    /// </summary>
    public string GetAPILink() {
        string link = string.Empty;
        string info = Resources.Load<TextAsset>("apiLink").text;
        string[] d = info.Split('\n');
        Dictionary<string, string> apiDict = new Dictionary<string, string>();
        for (int i = 0; i + 1 < d.Length; i = i + 2) {
            apiDict.Add(d[i].Replace("\r", string.Empty), d[i + 1].Replace("\r", string.Empty));
        }

        // The Windows editor uses the android link and the macOS editor uses the ios link. Other
        // platforms return an empty string, and a missing key throws KeyNotFoundException.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            link = apiDict["android"];
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
            link = apiDict["ios"];

        return link;
    }

    /// <summary>
    /// Same cleanup as DeleteAllPlayerPref, but static, so it can run without a ManagerAds
    /// instance.
    /// </summary>
    public static void DeleteAllPlayerPrefMenu() {
        PlayerPrefs.DeleteAll();
        if (File.Exists(FileController.GetPath("AdsSDK\\Resources\\ApiData"))) {
            File.Delete(FileController.GetPath("AdsSDK\\Resources\\ApiData"));
        }
        if (File.Exists(FileController.GetPath(AppInforKey))) {
            File.Delete(FileController.GetPath(AppInforKey));
        }
        if (File.Exists(FileController.GetPath(AdsInforKey))) {
            File.Delete(FileController.GetPath(AdsInforKey));
        }
        if (File.Exists(FileController.GetPath(MoreGameKey))) {
            File.Delete(FileController.GetPath(MoreGameKey));
        }

        if (Directory.Exists(FileController.GetPath("AdsSDK\\Resources\\MoregameImages"))) {
            string[] files = Directory.GetFiles(FileController.GetPath("AdsSDK\\Resources\\MoregameImages"));
            foreach (var item in files) {
                File.Delete(item);
            }
        }
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this manager alive across the scene loads it starts itself. Both
    /// flags are forced true here, overriding inspector values, though LoadXML can later set
    /// UseMoreGame back to false.
    /// </summary>
    public override void Awake() {
        DontDestroyOnLoad(gameObject);

        base.Awake();

        Instance = this;
        UseMoreGame = true;
        UseUnityAds = true;
        StartCoroutine(LoadData());

        // In the editors the main scene loads at once. On devices nothing loads until
        // OneSignalControl raises one of these events, which picks the main or the second scene.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
            StartCoroutine(LoadGameScene(MainSceneName));
        } else {
            OneSignalControl.OnPushWithUserDevide += () => { StartCoroutine(LoadGameScene(MainSceneName)); };
            OneSignalControl.OnPushWithTestDevide += () => { StartCoroutine(LoadGameScene(SecondSceneName)); };
        }
    }

    #region Data

    public IEnumerator LoadData() {
        yield return null;

        // GetString returns an empty string when the key was never set, which marks the first run.
        string stamp = PlayerPrefs.GetString("DateTimeAffer");
        if (stamp == string.Empty)//Lan dau chay game
        {
            Debug.Log("first init data");
            PlayerPrefs.SetString("DateTimeAffer", DateTime.Now.ToString());
            IsNetworkAvaible = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            if (IsNetworkAvaible) {
                StartCoroutine(LoadDataAdsFromServer());
            } else {
                print("Network not avaible");
                // Offline, the bundled ApiData is parsed only when either cached file is missing,
                // so earlier downloaded data is kept.
                if (FileController.ReadFile<AppInfor>(AppInforKey) == null || FileController.ReadFile<AdsInfor>(AdsInforKey) == null) {
                    LoadXML(FileController.ReadFromResource(ApiDataKey));
                }
                Init();
            }
        } else {
            // TimeSpan.Days counts whole days, so a refresh needs at least two full days. For
            // example, 1 day 23 hours gives Days 1 and uses the cache, while 2 days 1 hour gives
            // Days 2 and refreshes.
            DateTime lastUpdate = Convert.ToDateTime(stamp);
            DateTime now = DateTime.Now;

            TimeSpan time = now - lastUpdate;

            if (time.Days > 1) {
                Debug.Log("update API data");
                PlayerPrefs.SetString("DateTimeAffer", now.ToString());
                IsNetworkAvaible = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
                if (IsNetworkAvaible) {
                    StartCoroutine(LoadDataAdsFromServer());
                } else {
                    print("Network not avaible");
                    if (FileController.ReadFile<AppInfor>(AppInforKey) == null || FileController.ReadFile<AdsInfor>(AdsInforKey) == null) {
                        LoadXML(FileController.ReadFromResource(ApiDataKey));
                    }
                    Init();
                }
            } else {
                Debug.Log("Load data from device");
                Init();
            }
        }
    }

    /// <summary>
    /// Mores must already be non-null here, or Clear throws.
    /// </summary>
    [ContextMenu("Update API")]
    public void UpdateAPI() {
        Mores.Clear();
        StartCoroutine(LoadDataAdsFromServer());
    }


    /// <summary>
    /// Any download error, or an answer that is not a full ApiData document, falls back to the
    /// bundled ApiData. Init runs either way.
    /// </summary>
    IEnumerator LoadDataAdsFromServer() {
        UrlAPI = GetAPILink();
        print(UrlAPI);
        WWW client = new WWW(UrlAPI);

        yield return client;

        if (client.error == null) {
            print("API load thanh cong!");
            try {
                // The try covers parse errors in the server text. Even if LoadXML throws partway,
                // the fallback call rewrites all three cache files.
                LoadXML(client.text);
            } catch (Exception) {
                print("API load failed!");
                LoadXML(FileController.ReadFromResource(ApiDataKey));
            }
        } else {
            print("API load failed!");
            LoadXML(FileController.ReadFromResource(ApiDataKey));
        }

        Init();
    }

    /// <summary>
    /// XmlResolver is null, so no external DTDs or entities are fetched. The document must have
    /// app_info with all seven children, and ads with admob banner, popup and video plus unity_ads
    /// app_id. Any missing node makes SelectSingleNode return null and the InnerText access throw.
    /// Values are written into the existing AppInfor and AdsInfor and saved right away.
    /// </summary>
    void LoadXML(string data) {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(data);
        XmlNode appInfor = doc.DocumentElement.SelectSingleNode("app_info");
        AppInfor.name = appInfor.SelectSingleNode("name").InnerText;
        AppInfor.package = appInfor.SelectSingleNode("package").InnerText;
        AppInfor.analytics = appInfor.SelectSingleNode("analytics").InnerText;
        AppInfor.facebook_name = appInfor.SelectSingleNode("facebook_name").InnerText;
        AppInfor.facebook_appid = appInfor.SelectSingleNode("facebook_appid").InnerText;
        AppInfor.notify_api = appInfor.SelectSingleNode("notify_api").InnerText;
        AppInfor.notify_token = appInfor.SelectSingleNode("notify_token").InnerText;

        FileController.CreateFile(AppInforKey, AppInfor);

        XmlNode adsInfor = doc.DocumentElement.SelectSingleNode("ads");

        AdsInfor.admobBannerID = adsInfor.SelectSingleNode("admob").SelectSingleNode("banner").InnerText;
        AdsInfor.admobPopupID = adsInfor.SelectSingleNode("admob").SelectSingleNode("popup").InnerText;
        AdsInfor.admobVideoID = adsInfor.SelectSingleNode("admob").SelectSingleNode("video").InnerText;
        AdsInfor.unityAdsID = adsInfor.SelectSingleNode("unity_ads").SelectSingleNode("app_id").InnerText;

        FileController.CreateFile(AdsInforKey, AdsInfor);

        XmlNode MoresInfor = doc.DocumentElement.SelectSingleNode("moregame");

        if (MoresInfor == null) {
            UseMoreGame = false;
            Debug.Log("moregame null");
        } else {
            XmlNodeList MoresInforItem = MoresInfor.SelectNodes("item");
            // At least two items are needed to enable more games. With zero or one, Mores keeps
            // its previous contents and is still saved below.
            if (MoresInforItem == null || MoresInforItem.Count < 2) {
                UseMoreGame = false;
                Debug.Log("moregame < 2");
            } else {
                UseMoreGame = true;
                Mores = new List<MoreGameInfor>();
                int index = 0;
                foreach (XmlNode item in MoresInforItem) {
                    // Indices follow document order. For example, three items become
                    // moreGameImage0, moreGameImage1 and moreGameImage2, the resource names under
                    // which LoadImage saves the icons.
                    Mores.Add(new MoreGameInfor() {
                        Index = index,
                        GameName = item.SelectSingleNode("name").InnerText,
                        GameLink = item.SelectSingleNode("link").InnerText,
                        GameIcon = item.SelectSingleNode("images").InnerText,
                        ResourceName = "moreGameImage" + index
                    });
                    index++;
                }
            }
        }

        FileController.CreateFile(MoreGameKey, Mores);
    }

    /// <summary>
    /// Reads the state back from the cache files, replacing whatever LoadXML just assigned.
    /// AdsInfor is dereferenced right away, so its file must exist.
    /// </summary>
    public void Init() {
        AppInfor = FileController.ReadFile<AppInfor>(AppInforKey);
        AdsInfor = FileController.ReadFile<AdsInfor>(AdsInforKey);
        Mores = FileController.ReadFile<List<MoreGameInfor>>(MoreGameKey);

        // When not playing, no components are created, and only the more-game images are
        // downloaded again.
        if (Application.isPlaying) {
            // This can only turn Unity Ads on, never off. Awake has already set the flag to true.
            if (AdsInfor.unityAdsID != string.Empty)
                UseUnityAds = true;

            if (UseUnityAds) {
                UnityAds unityAds = gameObject.AddComponent<UnityAds>();
                unityAds.gameId = AdsInfor.unityAdsID;
                unityAds.LoadAds();
            }

            if (UseMoreGame) {
                GameObject prefab = Resources.Load<GameObject>(MoreGameKey);
                Instantiate(prefab, transform).GetComponent<MoreGame>().LoadMoreGame(Mores);
            }

            // The tracking fields are set on the loaded prefab asset before Instantiate, so the
            // clone placed under this object starts with them.
            GameObject analytics = Resources.Load<GameObject>("GAv4");
            GoogleAnalyticsV4 GA4 = analytics.GetComponent<GoogleAnalyticsV4>();
            GA4.androidTrackingCode = AppInfor.analytics;
            GA4.IOSTrackingCode = AppInfor.analytics;
            GA4.otherTrackingCode = AppInfor.analytics;
            GA4.productName = AppInfor.name;
            GA4.bundleIdentifier = AppInfor.package;

            Instantiate(analytics, transform);
            GoogleAnalyticsV4.instance.LogScreen("Start game");


            gameObject.AddComponent<GoogleAds>().Load(UseAdmobVideo);
            gameObject.AddComponent<FacebookController>();

            Instantiate(Resources.Load<GameObject>("OffineAds"), transform);
            gameObject.AddComponent<OneSignalControl>().StartPush(AppInfor.notify_token, AppInfor.notify_api);

            // HideBanner dereferences GoogleAds.Instance and OfflineAds.Instance without checks,
            // so it runs only after those components are added.
            HideBanner();
        } else if (UseMoreGame)
            LoadMoreGame(Mores);

        Debug.Log("Init complete");
    }

    #endregion

    #region MoreGame

    /// <summary>
    /// Empties the MoregameImages folder under Application.dataPath, then starts one download
    /// coroutine per entry. The downloads run in parallel and finish in no fixed order.
    /// </summary>
    public void LoadMoreGame(List<MoreGameInfor> moreGames) {
        DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(Application.dataPath, "AdsSDK/Resources/MoregameImages"));

        if (!directoryInfo.Exists) {
            print("Create moregame folder");
            directoryInfo.Create();
        }


        FileInfo[] files = directoryInfo.GetFiles();
        foreach (var item in files) {
            item.Delete();
        }

        for (int i = 0; i < moreGames.Count; i++) {
            StartCoroutine(LoadImage(moreGames[i].GameIcon, moreGames[i].ResourceName, i));
        }
    }

    IEnumerator LoadImage(string link, string moreName, int index) {
        WWW client = new WWW(link);

        yield return client;

        // A failed download saves nothing. OffineFull.SetInfor then finds no image and leaves its
        // view unchanged.
        if (client.error == null)
            FileController.SaveImageToResources(moreName, client.texture);
    }

    #endregion

    /// <summary>
    /// Hien banner, su dung khi banner bi tat
    /// </summary>
    public static void ShowBannerAds(bool show = true) {
        // Passing false makes the call a no-op, so callers can pass a condition directly.
        if (!show)
            return;

        if (Instance != null)
            Instance.ShowBanner();
    }

    /// <summary>
    /// Huy bo ban sau khi su dung
    /// </summary>
    public static void HideBannerAds() {
        if (Instance != null)
            Instance.HideBanner();
    }

    /// <summary>
    /// Hien quang cao full
    /// </summary>
    public static void ShowFullAds(bool show = true) {
        if (!show)
            return;

        if (Instance != null)
            Instance.ShowFull();
    }

    public static void ShowVideoAds() {
        if (Instance != null)
            Instance.ShowVideo();
    }

    /// <summary>
    /// IsShowBanner is recorded so that OffineFull can bring the Google banner back after a full ad
    /// closes. If the Google banner is loaded, only the offline background is enabled. Otherwise,
    /// outside the Windows editor, the offline banner is shown. When GoogleAds.Instance is null
    /// outside the Windows editor, nothing is shown.
    /// </summary>
    public override void ShowBanner() {
        IsShowBanner = true;

        if (GoogleAds.Instance != null) {
            GoogleAds.Instance.ShowBanner();

            if (GoogleAds.Instance.IsBannerLoaded()) {
                if (OfflineAds.Instance != null) {
                    OfflineAds.Instance.Background.SetActive(true);
                }
            } else {
                if (Application.platform != RuntimePlatform.WindowsEditor) {
                    if (OfflineAds.Instance != null) {
                        OfflineAds.Instance.ShowBanner();
                    }
                }
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor) {
            if (OfflineAds.Instance != null) {
                OfflineAds.Instance.ShowBanner();
            }
        }
    }

    /// <summary>
    /// Unlike ShowBanner, this has no null checks, so both GoogleAds.Instance and
    /// OfflineAds.Instance must exist.
    /// </summary>
    public override void HideBanner() {
        IsShowBanner = false;

        GoogleAds.Instance.HideBanner();

        OfflineAds.Instance.HideBanner();
        OfflineAds.Instance.Background.SetActive(false);

        if (Application.platform == RuntimePlatform.WindowsEditor)
            OfflineAds.Instance.HideBanner();

    }

    /// <summary>
    /// When the Google interstitial is not ready, the offline full ad is shown. If the Google load
    /// has already failed, GoogleAds.ShowFull is also called. The Windows editor always shows the
    /// offline full ad as well.
    /// </summary>
    public override void ShowFull() {
        if (GoogleAds.Instance.IsFullReady()) {
            GoogleAds.Instance.ShowFull();
        } else {
            OfflineAds.Instance.ShowFull();

            if (GoogleAds.Instance.isFullLoadFailed) {
                GoogleAds.Instance.ShowFull();
            }
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
            OfflineAds.Instance.ShowFull();
    }

    public override void ShowVideo() {
        if (GoogleAds.Instance.IsVideoReady()) {
            GoogleAds.Instance.ShowVideo();
        } else {
            // The flag is cleared before a new request, so repeat calls do not request again until
            // the flag is set once more.
            if (GoogleAds.Instance.isVieoLoadFailed) {
                GoogleAds.Instance.isVieoLoadFailed = false;
                GoogleAds.Instance.RequestRewardBasedVideo();
            }

            if (UseUnityAds)
                UnityAds.Instance.ShowVideo();
        }
    }

    public static Action OnVideoClose;
    public static Action OnFullClose;

    /// <summary>
    /// The callback is attached to the offline full ad's OnAdsClose. ButtonCloseClick invokes that
    /// once and then clears it.
    /// </summary>
    public static void ResetTimeScaleWhenAdsClose(Action calback) {
        if (Instance != null) {
            OfflineAds.Instance.GetFull().OnAdsClose += calback.Invoke;
        }
    }

    /// <summary>
    /// A callback is registered only when no handler is present, so a later call with a different
    /// callback is not added while the first is still set. The return value is UnityAds readiness,
    /// and it is false when there is no manager.
    /// </summary>
    public static bool CheckVideoToContinue(Action callBack) {
        if (Instance) {
            if (OnVideoClose == null) {
                OnVideoClose += callBack;
            }
            if (OnFullClose == null) {
                OnFullClose += callBack;
            }

            if (UnityAds.Instance.IsReady()) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    public override void ShowUnityVideo() {
        UnityAds.Instance.ShowVideo();
    }

    #region More Game
    public override void ShowMoregamne() {
        MoreGame.ShowMoreGame();
        base.ShowMoregamne();
    }

    public override void HideMoreGame() {
        MoreGame.HideMoreGame();
        base.HideMoreGame();
    }
    #endregion
    public override void GaLogEvent(string eventCategory, string eventAction) {
        GoogleAnalyticsV4.instance.LogEvent(eventCategory, eventAction, string.Empty, 0);
    }

    public override void GaLogScreen(string screenName) {
        GoogleAnalyticsV4.instance.LogScreen(screenName);
    }

    /// <summary>
    /// Activation is held back, so the load stops at progress 0.9. The first stage maps to 0 to
    /// 0.3; for example, ao.progress 0.45 becomes 0.5, which is reported as 0.15.
    /// </summary>
    IEnumerator LoadGameScene(string scene) {
        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        ao.allowSceneActivation = false;
        while (!ao.isDone) {
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            if (OnLoadingSceneChangeValue != null)
                OnLoadingSceneChangeValue(progress * 0.3f);

            // At 0.9, a one-second DOMove to the object's own position serves only as a timer that
            // ignores timeScale. Each update reports the value, then moves it toward 1 at 0.9 per
            // second, so 0.3 reaches 1 after about 0.78 s of deltaTime. On completion the scene is
            // activated and the tween is killed. The break ends this coroutine.
            if (ao.progress == 0.9f) {
                float value = progress * 0.3f;
                transform.DOMove(transform.position, 1).SetUpdate(true).OnUpdate(() => {
                    if (OnLoadingSceneChangeValue != null)
                        OnLoadingSceneChangeValue(value);
                    value = Mathf.MoveTowards(value, 1, Time.deltaTime * 0.9f);
                }).OnComplete(() => { ao.allowSceneActivation = true; transform.DOKill(); });
                break;
            }

            yield return null;
        }
    }
}
