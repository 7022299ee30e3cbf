using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes and the Resources prefabs, built in code because Unity's scene and prefab files can't be had.
/// </summary>
public static class Scenes
{
    public static string Current = "";

    public static void Register()
    {
        Build.Layers();
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Main", MainScene);
        Engine.RegisterScene("Test", Test);
        RegisterPrefabs();
    }

    static void Loading()
    {
        Current = "Loading";
        GameObject ads = Build.Root("ManagerAds");
        var manager = ads.AddComponent<ManagerAds>();
        manager.MainSceneName = "Main";
        manager.SecondSceneName = "Test";
        ads.SetActive(true);

        GameObject root = Build.Root("Canvas");
        root.AddComponent<Canvas>();
        var page = Build.Ui<APILoadPage>("APILoadPage", root.transform);
        page.Progess = Build.Ui<Image>("Bar", page.transform);
        root.SetActive(true);
    }

    static void Test()
    {
        Current = "Test";
        GameObject root = Build.Root("TestAPI");
        root.AddComponent<TestAPI>();
        root.SetActive(true);
    }

    static void RegisterPrefabs()
    {
        GameObject notification = Build.Root("CanvasNotification");
        notification.AddComponent<Canvas>();
        notification.AddComponent<NotificationManager>();
        var item = Build.Ui<NotificationItem>("Notification", notification.transform);
        item.gameObject.AddComponent<CanvasGroup>();
        item.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 100);
        item.DefaultPosition = new Vector2(0, -60);
        Build.Label("Text", item.transform);
        Engine.RegisterPrefab("CanvasNotification", notification);

        GameObject moreGame = Build.Root("MoreGame");
        var more = moreGame.AddComponent<MoreGame>();
        more.Moregames = new MoreGameItem[2];
        for (int i = 0; i < 2; i++)
        {
            more.Moregames[i] = Build.Ui<MoreGameItem>("MoreGameItem" + i, moreGame.transform);
            Build.Label("Name", more.Moregames[i].transform);
        }
        Engine.RegisterPrefab("MoreGame", moreGame);

        GameObject analytics = Build.Root("GAv4");
        analytics.AddComponent<GoogleAnalyticsV4>();
        Engine.RegisterPrefab("GAv4", analytics);

        GameObject offline = Build.Root("OffineAds");
        offline.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        var ads = offline.AddComponent<OfflineAds>();
        ads.Background = Build.Ui<Image>("Background", offline.transform, false).gameObject;
        ads.Banner = Build.Ui<Image>("Banner", offline.transform, false).gameObject;
        var full = Build.Ui<OffineFull>("OffineFull", offline.transform, false);
        full.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        full.ScrollImg = Build.Ui<Image>("Scroll", full.transform);
        full.IconImg = Build.Ui<Image>("Icon", full.transform);
        full.ImgRectTransform = full.IconImg.GetComponent<RectTransform>();
        full.TextGameName = Build.Label("GameName", full.transform);
        ads.Full = full;
        Engine.RegisterPrefab("OffineAds", offline);
    }

    static void MainScene()
    {
        Current = "Main";
        GameObject root = Build.Root("Main");
        Transform scene = root.transform;

        GameObject sound = Build.Go("SoundController", scene);
        var sources = new List<AudioSource> { sound.AddComponent<AudioSource>() };
        var soundController = sound.AddComponent<SoundController>();
        Build.Set(soundController, "_backgroundSource", sound.AddComponent<AudioSource>());
        Build.Set(soundController, "_sources", sources);
        foreach (System.Reflection.FieldInfo f in typeof(SoundController).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(soundController, AudioClip.Create(f.Name, 0.5f));
            }
        }

        GameObject cam = Build.Go("Main Camera", scene);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 3.6f;
        var pro = cam.AddComponent<ProCamera2D>();
        cam.AddComponent<ProCamera2DNumericBoundaries>();
        cam.AddComponent<ProCamera2DForwardFocus>();
        var zoom = cam.AddComponent<ProCamera2DSpeedBasedZoom>();
        GameObject background = Build.Go("Background", cam.transform);
        background.transform.localPosition = new Vector3(0, 0, 20);
        var bg = background.AddComponent<MeshRenderer>();

        Player player = Level.Player(scene);
        pro.Target = player.transform;

        GameObject canvas = Build.Ui("Canvas", scene);
        canvas.AddComponent<Canvas>();
        PageManager pages = Pages(canvas.transform, player);

        GameObject managers = Build.Go("ManagerController", scene);
        var manager = managers.AddComponent<ManagerController>();
        manager.TileSprite.BonusActiveTile = Build.Sprite("BonusActiveTile");
        manager.TileSprite.BonusUnActiveTile = Build.Sprite("BonusUnActiveTile");
        manager.TileSprite.HiddenShowTile = Build.Sprite("HiddenShowTile");
        manager.GroundCheck = Build.Mask(Build.Platforms);

        MapController map = Level.Map(scene, cam.GetComponent<Camera>(), bg, zoom);
        Build.Go("PlayerSpawn", scene).AddComponent<PlayerSpawn>();
        root.SetActive(true);
    }

    static PageManager Pages(Transform canvas, Player player)
    {
        var manager = canvas.gameObject.AddComponent<PageManager>();
        manager.ContainPage = Build.Ui("Pages", canvas).transform;

        var home = Build.Ui<HomePage>("HomePage", manager.ContainPage);
        home.gameObject.AddComponent<CanvasGroup>();
        home.PopupSetting = Build.Ui("PopupSetting", home.transform, false);
        Build.Ui("Panel", home.PopupSetting.transform);
        home.SoundSlider = Build.Ui<Slider>("SoundSlider", home.PopupSetting.transform.GetChild(0));
        home.MusicSlider = Build.Ui<Slider>("MusicSlider", home.PopupSetting.transform.GetChild(0));

        var level = Build.Ui<LevelPage>("LevelPage", manager.ContainPage);
        level.gameObject.AddComponent<CanvasGroup>();
        Transform contain = Build.Ui("Contain", Build.Ui("Scroll", level.transform).transform).transform;
        for (int i = 0; i < 16; i++)
        {
            var item = Build.Ui<LevelItem>("LevelItem" + i, contain);
            item.ImgBg = item.gameObject.AddComponent<Image>();
            item.ImgStar = Build.Ui<Image>("ImgStar", item.transform);
            item.TxtLevel = Build.Label("TxtLevel", item.transform);
        }
        level.BgSprites = new List<Sprite> { Build.Sprite("LevelStars"), Build.Sprite("LevelOpen"), Build.Sprite("LevelLocked") };
        level.StarSprite = new List<Sprite> { Build.Sprite("Star1"), Build.Sprite("Star2"), Build.Sprite("Star3") };

        var game = Build.Ui<GamePage>("GamePage", manager.ContainPage);
        game.gameObject.AddComponent<CanvasGroup>();
        game.PopupCompleteLevel = Popup("PopupCompleteLevel", game.transform);
        game.PopupGameover = Popup("PopupGameover", game.transform);
        game.PopupPause = Popup("PopupPause", game.transform);
        game.TopBar = Build.Ui("TopBar", game.transform);
        game.ScoreView = Build.Label("Score", game.TopBar.transform);
        game.TimeView = Build.Label("Time", game.TopBar.transform);
        game.CoinView = Build.Label("Coin", game.TopBar.transform);
        game.LevelView = Build.Label("Level", game.TopBar.transform);
        game.ContinuePopup = Popup("PopupContinue", game.transform).gameObject.AddComponent<ContinuePage>();

        manager.Pages = new List<PageBase> { home, level, game };
        manager.HomePage = home;
        manager.LevelPage = level;
        manager.GamePage = game;
        manager.CurPage = home;
        manager.Control = Build.Ui("Control", canvas, false);
        manager.Fader = Build.Ui<Image>("Fader", canvas);
        manager.Fader.color = new Color(0, 0, 0, 0);
        manager.Loading = Build.Ui("Loading", canvas, false);

        var shop = Build.Ui<ShopController>("Shop", canvas, false);
        shop.Contain = Build.Ui("Contain", shop.transform).transform;
        shop.TextCoin = Build.Label("Coins", shop.transform);
        ShopRow(shop, "mushroom", "Mushroom", 10, ShopItemType.Coin);
        ShopRow(shop, "star", "Star", 20, ShopItemType.Coin);
        ShopRow(shop, "flower", "Flower", 15, ShopItemType.Coin);
        ShopRow(shop, "show_hidden_blocks", "Show hidden blocks", 30, ShopItemType.Coin);
        ShopRow(shop, "remove_ads", "Remove ads", 0, ShopItemType.Dolar);
        manager.Shop = shop;
        return manager;
    }

    static RectTransform Popup(string name, Transform parent)
    {
        GameObject popup = Build.Ui(name, parent, false);
        popup.AddComponent<CanvasGroup>();
        return popup.GetComponent<RectTransform>();
    }

    static void ShopRow(ShopController shop, string id, string name, int cost, ShopItemType type)
    {
        var item = Build.Ui<ShopItem>(id, shop.Contain);
        item.ProductID = id;
        item.ProductName = name;
        item.Cost = cost;
        Build.Set(item, "_itemType", type);
        Build.Set(item, "_icon", Build.Ui<Image>("Icon", item.transform));
        Build.Set(item, "_itemName", Build.Label("Name", item.transform));
        Build.Set(item, "_itemCost", Build.Label("Cost", item.transform));
    }
}
