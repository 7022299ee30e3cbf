using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity plays: it starts the game and turns typed commands into the clicks and key presses
/// that Unity's input would deliver.
/// </summary>
public static class Host
{
    public static void Start(bool testDevice)
    {
        Scenes.Register();
        Application.platform = RuntimePlatform.Android;
        OneSignalControl.IsTestDevice = testDevice;
        SceneManager.LoadScene("Loading");
        // Unity shows the loading scene until the settings are read and the next scene opens.
        for (int i = 0; i < 600 && Scenes.Current == "Loading"; i++)
        {
            Engine.Frame();
        }
        Engine.Frame();
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void Command(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        switch (w[0])
        {
            case "wait":
                Engine.Run(Number(w[1]));
                return;
            case "tap":
                Tap(w[1], w.Length > 2 ? w[2] : null);
                break;
            case "hold":
                Hold(w[1], true);
                Engine.Run(Number(w[2]));
                Hold(w[1], false);
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                Engine.SetKey(key, true);
                Engine.Run(Number(w[2]));
                Engine.SetKey(key, false);
                break;
            case "slider":
                HomePage home = PageManager.Instance.HomePage;
                Slider slider = w[1] == "sound" ? home.SoundSlider : home.MusicSlider;
                slider.value = Number(w[2]);
                if (w[1] == "sound")
                {
                    home.SliderSoundChange(slider);
                }
                else
                {
                    home.SliderMusicChange(slider);
                }
                break;
            case "gui":
                Engine.ClickGui(line.Trim().Substring(4));
                break;
            case "menu":
                Menu(line.Trim().Substring(5));
                break;
            case "show":
                Show();
                return;
            default:
                Engine.Output("Unknown command: " + line);
                return;
        }
        Engine.Frame();
    }

    static void Tap(string name, string arg)
    {
        PageManager pages = PageManager.Instance;
        switch (name)
        {
            case "Play": pages.HomePage.ButtonPlayClick(); break;
            case "More": pages.HomePage.ButtonMoreClick(); break;
            case "Rate": pages.HomePage.ButtonRateClick(); break;
            case "Setting": pages.HomePage.ButtonSettingClick(); break;
            case "CloseSetting": pages.HomePage.ButtonCloseSetting(); break;
            case "BackHome": pages.LevelPage.ButtonBackHome(); break;
            case "Previous": pages.LevelPage.ButtonPrevious(); break;
            case "Next": pages.LevelPage.ButtonNext(); break;
            case "LevelShop": pages.LevelPage.ButtonShopClick(); break;
            case "Pause": pages.GamePage.ButtonPauseClick(); break;
            case "Resume": pages.GamePage.ButtonResumeClick(); break;
            case "Replay": pages.GamePage.ButtonReplayClick(); break;
            case "Home": pages.GamePage.ButtonHomeClick(); break;
            case "NextLevel": pages.GamePage.ButtonNextClick(); break;
            case "GameShop": pages.GamePage.ButtonShopClick(); break;
            case "CloseShop": pages.Shop.ButtonCloseShopClick(); break;
            case "RemoveAds": pages.ButtonRemoveAdsClick(); break;
            case "Video": pages.GamePage.ContinuePopup.ButtonVideoClick(); break;
            case "CloseContinue": pages.GamePage.ContinuePopup.ButtonCloseClick(); break;
            case "Install": OfflineAds.Instance.GetFull().OnButtonInstallClicked(); break;
            case "CloseAd": OfflineAds.Instance.GetFull().ButtonCloseClick(); break;
            case "Down": Player.Instance.Down(); break;
            case "Jump": Player.Instance.Jump(); break;
            case "level":
                pages.LevelPage.Items.Find(i => i.Level == int.Parse(arg)).OnPointerClick(new PointerEventData());
                break;
            case "shop":
                pages.Shop.Contain.GetComponentsInChildren<ShopItem>().First(i => i.ProductID == arg).OnPointerClick(new PointerEventData());
                break;
            case "moregame":
                MoreGame.Instance.Moregames[int.Parse(arg)].OnPointerClick(new PointerEventData());
                break;
            default:
                Engine.Output("Unknown button: " + name);
                break;
        }
    }

    static void Hold(string control, bool down)
    {
        if (control == "left")
        {
            Player.Instance.ButtonLeft(down);
        }
        else if (control == "right")
        {
            Player.Instance.ButtonRight(down);
        }
        else if (down)
        {
            // The on-screen attack button shoots as it is pressed and runs faster while it is held.
            Player.Instance.ButtonAttackDown();
            Player.Instance.Attack();
        }
        else
        {
            Player.Instance.ButtonAttackUp();
        }
    }

    /// <summary>
    /// Runs a [ContextMenu] method of a live component, as the editor's context menu does.
    /// </summary>
    static void Menu(string item)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            foreach (MethodInfo m in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ContextMenu menu = m.GetCustomAttribute<ContextMenu>();
                if (menu != null && menu.menuItem == item && m.GetParameters().Length == 0)
                {
                    m.Invoke(behaviour, null);
                    return;
                }
            }
        }
        Engine.Output("No menu item: " + item);
    }

    public static void Show()
    {
        var lines = new List<string> { "scene: " + Scenes.Current };
        PageManager pages = PageManager.Instance;
        if (Scenes.Current == "Main" && pages != null)
        {
            GamePage game = pages.GamePage;
            var popups = new[] { game.PopupPause, game.PopupGameover, game.PopupCompleteLevel, game.ContinuePopup.transform,
                pages.HomePage.PopupSetting.transform, pages.Shop.transform }.Where(p => p.gameObject.activeInHierarchy).Select(p => p.name);
            lines.Add("page: " + pages.CurPage.name + "; popups: " + string.Join(", ", popups));
            lines.Add(string.Format("hud: {0} | time {1} | score {2} | coins {3}", game.LevelView.text, game.TimeView.text, game.ScoreView.text, game.CoinView.text));
            lines.Add("map: " + MapController.Instance.MapIndex);
            Player p = Player.Instance;
            lines.Add(string.Format(CultureInfo.InvariantCulture, "player: ({0:0.00}, {1:0.00}) live {2} playing {3} {4} grounded {5} attack {6} immortal {7}",
                p.transform.position.x, p.transform.position.y, p.IsLive, p.IsPlaying, p.IsSmall ? "small" : "big", p.IsGrounded, p.CanAttack, p.IsImmortal));
            LevelPage level = pages.LevelPage;
            lines.Add("level page " + level.PageIndex + ": " + string.Join(" ", level.Items.Select(i =>
                i.Level + (level.ListLevelInfor[i.Level - 1].Open ? "/open/" + level.ListLevelInfor[i.Level - 1].Star : "/locked"))));
            lines.Add(string.Format(CultureInfo.InvariantCulture, "music {0} sound {1}", SoundController.Instance.MusicVolume, SoundController.Instance.SoundVolume));
        }
        lines.Add("prefs: coins " + PlayerPrefs.GetInt("Coin") + " score " + PlayerPrefs.GetInt("Score"));
        NotificationManager notification = UnityEngine.Object.FindObjectsOfType<NotificationManager>().FirstOrDefault();
        if (notification != null)
        {
            lines.Add("notification: " + notification.transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
        }
        foreach (string line in lines)
        {
            Engine.Output(line);
        }
    }
}
