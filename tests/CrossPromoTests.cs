/*
 * Runs CustomCrossPromo against a local PromoServer reached through http_proxy: the test writes a
 * package list and small PNG headers to a temporary folder, then steps simulated frames while the
 * real HTTP requests finish. Icons other than the component's own are shown in turn, and a click
 * opens the store page and reports the click and impressions to the server. After a reset with the
 * server stopped, the component must halt and show no sprite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using TorteTo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrossPromoTests : EngineTest
{
    static FieldInfo Field(string name) { return typeof(CustomCrossPromo).GetField(name, BindingFlags.NonPublic | BindingFlags.Static); }

    /// <summary>HTTP is real while frames are simulated: steps frames until done.</summary>
    static void Wait(Func<bool> done)
    {
        // At most 300 rounds of a 10 ms sleep and one frame, about 3 s of wall time, before the
        // final assert.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Thread.Sleep(10);
            Host.Frame();
        }
        Assert.True(done());
    }

    static Image Promo()
    {
        Field("packages").SetValue(null, null);
        Field("promotionalSprites").SetValue(null, null);
        Field("haltEverything").SetValue(null, false);
        var image = Make<Image>("Promo");
        var promo = image.gameObject.AddComponent<CustomCrossPromo>();
        promo.ApplicationPackage = "com.own";
        promo.is3DGame = true;
        return image;
    }

    static byte[] Png(int w, int h)
    {
        var b = new byte[33];
        new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
        b[19] = (byte)w;
        b[23] = (byte)h;
        return b;
    }

    [Fact]
    public void J33_ShowsOtherIconsInTurnCountsAndOpensStore()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(dir + "/Settings");
        Directory.CreateDirectory(dir + "/icons");
        File.WriteAllText(dir + "/Settings/crossPromo.txt", "com.b\r\ncom.own\ncom.c\n");
        File.WriteAllBytes(dir + "/icons/com.b.png", Png(2, 3));
        File.WriteAllBytes(dir + "/icons/com.own.png", Png(4, 4));
        File.WriteAllBytes(dir + "/icons/com.c.png", Png(5, 7));
        var server = new PromoServer(0, dir);
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        try
        {
            var image = Promo();
            Wait(() => image.sprite != null);
            Assert.Equal(2, image.sprite.texture.width);
            // com.own is never shown, so each 3 s step moves on from com.b (2 by 3) to com.c (5 by
            // 7) and then back to com.b.
            Host.Run(3f);
            Assert.Equal(7, image.sprite.texture.height);
            Host.Run(3f);
            Assert.Equal(3, image.sprite.texture.height);

            image.GetComponent<CustomCrossPromo>().onClick();
            Assert.Equal("http://play.google.com/store/apps/details?id=com.b", Assert.Single(Application.openedURLs));
            Assert.Contains("CustomCrossPromotionClicked", GameAnalyticsSDK.GameAnalytics.events);
            Wait(() => server.clicks.GetValueOrDefault("com.b") == 1 && server.impressions.Count == 2);
            Assert.Equal(0, server.clicks.GetValueOrDefault("com.c"));
            Assert.Equal(1, server.impressions["com.b"]);
            Assert.Equal(1, server.impressions["com.c"]);
        }
        finally
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        Host.Reset();
        var quiet = Promo();
        Wait(() => (bool)Field("haltEverything").GetValue(null));
        Host.Run(4f);
        Assert.Null(quiet.sprite);
    }
}
