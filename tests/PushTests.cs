/*
 * Drives the game against a local push server on a free port and checks device registration, the
 * notification-silencing setting and server error handling by clicking through the UI and reading
 * saved preferences. The second test stops the server before relaunching so the saved device
 * cannot be confirmed.
 */
using UnityEngine;
using Xunit;

public class PushTests
{
    [Fact]
    public void DeviceRegistersAndSetsItsNotificationsOnTheServer()
    {
        int port = Game.FreePort();
        string api = "http://127.0.0.1:" + port + "/api/v1/";
        var server = PushServer.Start(port);
        try
        {
            Game.Start("--api", api, "--debug-window");
            Player.Wait(0.1f);
            // On first launch the server gives the device ID 1.
            Assert.Equal(1, PlayerPrefs.GetInt("gcm_deviceID"));
            // Answering yes to the notification question keeps the device unsilenced.
            Player.Click("はい");
            Player.Wait(0.1f);
            Assert.Equal(0, PlayerPrefs.GetInt("gcm_silenced"));
            Player.Click("gear");
            Player.Click("● 更新情報などのプッシュ通知を許可");
            Player.Wait(0.1f);
            Assert.Equal(1, PlayerPrefs.GetInt("gcm_silenced"));
            // Once the setting is turned off, the label loses its leading marker and keeps a
            // full-width space in its place.
            Assert.Contains("Button \"　 更新情報などのプッシュ通知を許可\"", Game.Screen);
            Player.Key(KeyCode.Escape);
            Player.Key(KeyCode.Tab);
            // Clicks a debug button and waits briefly so the server's reply appears in the logged
            // screen text.
            void Press(string button, string log)
            {
                Player.Click(button);
                Player.Wait(0.1f);
                Assert.Contains(log, Game.Screen);
            }
            Press("get silenced", "success : \\n{\"result\":\"ok\",\"silenced\":true}");
            Press("silenced off", "{\"result\":\"ok\",\"silenced\":false}");
            Press("show status", "gcm_deviceID : 1\\ngcm_silenced : 0\\ntoken :\\ngcm-");
            Press("unregister", "===unregister_device===");
            Assert.Equal(0, StartMenuGui.gcm_deviceID);
            // The server counts registrations, so the new registration gets ID 2.
            Press("register", "deviceID : 2");
            Press("mail", "Label \"===register_device===");
            Assert.StartsWith("open url: mailto:?subject=logs&body=%3D%3D%3Dregister_device%3D%3D%3D%0A%7B%22accessKey", Player.Events[^1]);

            // Relaunching over the same saved data keeps ID 2, and the notification question is
            // not asked again.
            Game.StartIn(Game.Data, "--api", api);
            Player.Wait(0.1f);
            Assert.Equal(2, StartMenuGui.gcm_deviceID);
            Assert.False(StartMenuGui.bQueryNotificationDialog);
            var menu = GameObject.Find("StartMenu").GetComponent<StartMenuGui>();
            menu.StartCoroutine(StartMenuGui.gcmReadMessage("7"));
            Player.Wait(0.1f);
            Assert.Equal("{\"result\":\"ok\",\"messageID\":7}", StartMenuGui.gcm_response);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ServerDownLogsTheErrorAndClearsTheKeptDevice()
    {
        int port = Game.FreePort();
        string api = "http://127.0.0.1:" + port + "/api/v1/";
        var server = PushServer.Start(port);
        Game.Start("--api", api);
        Player.Wait(0.1f);
        server.Stop();
        Assert.Equal(1, PlayerPrefs.GetInt("gcm_deviceID"));

        Game.StartIn(Game.Data, "--api", api);
        Player.Wait(0.1f);
        // With the server gone, the check on the kept device fails, its ID is reset to 0 and the
        // question is asked again.
        Assert.Contains("error : \nConnection refused", StartMenuGui.m_log);
        Assert.Equal(0, PlayerPrefs.GetInt("gcm_deviceID"));
        Assert.True(StartMenuGui.bQueryNotificationDialog);
    }
}
