/*
 * Startup tests for the settings loader, with a local HttpListener acting as the settings server.
 * Served reads the bundled ApiData.xml and rewrites its values, so served settings can be told
 * apart from bundled ones. Serve answers /api with a given document on a background task until the
 * listener is disposed. StartAfterClearing wipes saved data and restarts while that server is up.
 * The tests check which source ends up in ManagerAds, the files written under persistentDataPath,
 * and the more-game panel.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    private static string Served
    {
        get { return File.ReadAllText(Path.Combine(Application.dataPath, "AdsSDK", "Resources", "ApiData.xml")).Replace("placeholder", "served"); }
    }

    // Answers /api with the given settings; every other path (the more-game images) is 404.
    private static HttpListener Serve(string xml)
    {
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:47811/");
        server.Start();
        // Disposing the listener makes GetContext throw, and the catch then ends this background
        // loop.
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext c;
                try
                {
                    c = server.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Only /api gets a body. Every other path, including the game icons, gets a 404.
                c.Response.StatusCode = c.Request.Url.AbsolutePath == "/api" ? 200 : 404;
                if (c.Response.StatusCode == 200)
                {
                    byte[] body = Encoding.UTF8.GetBytes(xml);
                    c.Response.OutputStream.Write(body, 0, body.Length);
                }
                // Each response is closed so the client sees the reply end.
                c.Response.Close();
            }
        });
        return server;
    }

    // Clears the saved data and settings, then starts with the given answer served.
    private void StartAfterClearing(string xml)
    {
        // The using block stops the listener as soon as Start returns.
        using (Serve(xml))
        {
            Run("menu DeleteAllPlayerPref");
            Start();
        }
    }

    [Fact]
    public void LoadingReadsTheBundledSettingsAndOpensTheHomePage()
    {
        // With no server running, the load fails and the bundled settings are written out to the
        // three files.
        Assert.True(Logged("API load failed!"));
        foreach (string name in new[] { "AppInfor", "AdsInfor", "MoreGame" })
        {
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, name + ".xml")));
        }
        Assert.Equal("placeholder-app-name", ManagerAds.Instance.AppInfor.name);
        Assert.Equal(2, ManagerAds.Instance.Mores.Count);
        Assert.Equal("Main", Scenes.Current);
        Assert.Equal(PageManager.Instance.HomePage, PageManager.Instance.CurPage);

        // Restart, keeping hold of the loading page to read its bar once Main has opened.
        Engine.Reset();
        APILoadPage page = null;
        // Captures the loading page on its first progress report, so its bar can still be read
        // after Main becomes the current scene.
        ManagerAds.OnLoadingSceneChangeValue = v => page = page ?? UnityEngine.Object.FindObjectsOfType<APILoadPage>()[0];
        Host.Start(false);
        Assert.Equal("Main", Scenes.Current);
        Assert.Equal(1f, page.Progess.fillAmount);
    }

    [Fact]
    public void SettingsComeFromTheApiServer()
    {
        // A third game, whose icon is neither served nor bundled.
        string third = "<item><name>Game 3</name><link>http://127.0.0.1:47811/moregame/3</link><images>http://127.0.0.1:47811/moregame/3.png</images></item>";
        StartAfterClearing(Served.Replace("</moregame>", third + "</moregame>"));
        Assert.True(Logged("API load thanh cong!"));
        Assert.Equal("served-app-name", ManagerAds.Instance.AppInfor.name);
        Assert.Contains("served-app-name", File.ReadAllText(FileController.GetPath("AppInfor")));
        Assert.Contains("served-banner-id", File.ReadAllText(FileController.GetPath("AdsInfor")));
        Assert.Equal(3, ManagerAds.Instance.Mores.Count);
        // The panel shows that game without a picture.
        MoreGameItem shown = null;
        // Shows the panel up to 30 times until the entry with index 2, the added third game,
        // appears.
        for (int i = 0; i < 30 && shown == null; i++)
        {
            ManagerAds.Instance.ShowMoregamne();
            shown = MoreGame.Instance.Moregames.FirstOrDefault(m => m.Infor.Index == 2);
        }
        // The icon request got a 404, so the entry has no sprite.
        Assert.Null(shown.sprite);

        // An answer that is not the settings document falls back to the bundled one.
        StartAfterClearing("<html>Service unavailable</html>");
        Assert.Equal("placeholder-app-name", ManagerAds.Instance.AppInfor.name);
    }

    [Fact]
    public void SettingsAreKeptUnderTwoWholeDaysThenFetchedAgain()
    {
        using (Serve(Served))
        {
            // At 1.9 days since the last fetch, the server is not asked and the bundled values
            // stay. At 2.1 days, a fetch happens.
            PlayerPrefs.SetString("DateTimeAffer", DateTime.Now.AddDays(-1.9).ToString());
            Start();
            Assert.Equal("placeholder-app-name", ManagerAds.Instance.AppInfor.name);
            PlayerPrefs.SetString("DateTimeAffer", DateTime.Now.AddDays(-2.1).ToString());
            Start();
        }
        Assert.Equal("served-app-name", ManagerAds.Instance.AppInfor.name);
        // A successful fetch saves the current time as the new fetch date.
        Assert.True(DateTime.Now - Convert.ToDateTime(PlayerPrefs.GetString("DateTimeAffer")) < TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void FewerThanTwoMoreGamesTurnThePanelOff()
    {
        string xml = Served;
        // Cuts from the last item up to the list's closing tag. That leaves one game out of the
        // two the bundled list has.
        int second = xml.LastIndexOf("<item>");
        StartAfterClearing(xml.Remove(second, xml.IndexOf("</moregame>") - second));
        Assert.False(ManagerAds.Instance.UseMoreGame);
        ManagerAds.Instance.ShowMoregamne();
        // With the panel turned off, showing it creates no MoreGame instance.
        Assert.True(MoreGame.Instance == null);
        // A restart brings the panel back with the saved list, which is empty, so it shows nothing.
        Start();
        ManagerAds.Instance.ShowMoregamne();
        Assert.DoesNotContain(MoreGame.Instance.Moregames, m => m.enabled);
    }
}
