// The rules the jobs rest on that need no scene: the saved form of numbers, gold and skills, the config merge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using Dalnero.Platform;
using Dalnero.Platform.Dalnero.Platform.myhttppart;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks game rules directly, without a scene: the saved text form of integers, gold and skill
/// counts in prefs, rebirth prices, how a downloaded config is merged over the bundled one, the
/// daily reward table, number parsing under another culture, and cookies in HTTP requests. The
/// constructor gives each test a fresh data directory, with the game offline and the engine loop
/// and prefs reset, and Dispose resets the loop again and deletes the directory. Boot plays one
/// program start by adding the data loader, running one frame and then adding the shop. Restart
/// repeats Boot over the prefs saved so far, so a save can be checked across runs.
/// </summary>
public class RulesTests : IDisposable
{
    /// <summary>
    /// Pref keys used as they stand; a skill's count is saved under SkillKey followed by its index,
    /// where 0 is green and 2 is yellow here.
    /// </summary>
    const string GoldKey = "sc_aomnssggtt01100";
    const string SkillKey = "sc_aomnksssi02011200";
    const MyGameSkill.GameSkillIndex Green = MyGameSkill.GameSkillIndex.GAME_SKILL_green;
    const MyGameSkill.GameSkillIndex Yellow = MyGameSkill.GameSkillIndex.GAME_SKILL_yellow;

    /// <summary>
    /// A new directory per test, because xUnit creates a new instance of the class for each test.
    /// </summary>
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));

    public RulesTests()
    {
        // Clears engine state left by an earlier test.
        EngineLoop.Reset();
        Directory.CreateDirectory(dataDir);
        // The data directory is set before PlayerPrefs.Reload, so the reloaded prefs come from
        // this empty directory.
        Environment.SetEnvironmentVariable("GAME_DATA", dataDir);
        // Offline unless a test switches it on.
        Environment.SetEnvironmentVariable("GAME_ONLINE", "0");
        PlayerPrefs.Reload();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        // Deletes the directory together with everything the test saved.
        Directory.Delete(dataDir, true);
    }

    // A start of the program offline: the data loader's Start reads the bundled (and downloaded) config,
    // then the shop wakes on it, as GameJustOpen's needAllDataObject does.
    static void Boot()
    {
        new GameObject("data").AddComponent<DownloadShopData>();
        // One frame lets the loader's Start run; the shop is added only after the loader reports
        // that its logic has ended.
        EngineLoop.Frame(1 / 30f);
        Assert.True(DownloadShopData.IsLogicEnd);
        new GameObject("shop").AddComponent<ShopControl>();
        // Any exception the engine loop recorded during boot fails it.
        Assert.Empty(EngineLoop.Exceptions);
    }

    static void Restart()
    {
        // Drops engine state, reloads prefs from the files saved so far and boots again, like a
        // new start of the program.
        EngineLoop.Reset();
        PlayerPrefs.Reload();
        Boot();
    }

    [Fact]
    public void EncryptInt_ShiftsEachCharacterBy59_AndComputesOnTheSavedForm()
    {
        // The saved form has one character per character of the decimal text, minus sign included,
        // so 1203 gives four characters and -45 gives three.
        Assert.Equal("lmkn", new MyEncryptInt(1203).readDataEncryptString());
        Assert.Equal("hop", new MyEncryptInt(-45).readDataEncryptString());

        var n = new MyEncryptInt();
        // Arithmetic works on the saved form: -45 + 50 = 5 gives one character, 5 - 7 = -2 gives
        // two, and readDataShow returns the same -2.
        n.changeDataString("hop");
        Assert.Equal(-45, n.readDataEncrypt());
        n.addData(50);
        Assert.Equal("p", n.readDataEncryptString());
        n.subData(7);
        Assert.Equal("hm", n.readDataEncryptString());
        Assert.Equal(-2, n.readDataShow());

        // Text that is not a number reads as 0.
        n.changeDataString("not a number");
        Assert.Equal(0, n.readDataEncrypt());
    }

    [Fact]
    public void Shop_FirstRunHasConfigDefaults_BuySkillSpendsAndSaves_NextRunReadsTheSave()
    {
        Boot();
        // On fresh data the 500 gold and one yellow skill come from the config, and no gold is
        // saved yet.
        Assert.Equal(500, ShopControl.getGameGold());
        Assert.Equal(1, ShopControl.getGameSkillNum(Yellow));
        Assert.Null(PlayerPrefs.GetString(GoldKey, null));

        Assert.Equal(300, ShopControl.getGameSkillPrice(Yellow));
        // A yellow skill costs 300, leaving 500 - 300 = 200 gold and two owned.
        Assert.Equal(ShopControl.GameSkillBuyState.GameBuyState_Success, ShopControl.buySkill(Yellow));
        Assert.Equal(200, ShopControl.getGameGold());
        Assert.Equal(2, ShopControl.getGameSkillNum(Yellow));
        // A purchase saves the gold and the skill counts, including green's unchanged 1, not only
        // the skill bought.
        Assert.Equal("mkk", PlayerPrefs.GetString(GoldKey));
        Assert.Equal("m", PlayerPrefs.GetString(SkillKey + 2));
        Assert.Equal("l", PlayerPrefs.GetString(SkillKey + 0));

        // With 200 gold against a price of 300, the purchase fails and changes neither the values
        // nor the save.
        Assert.Equal(ShopControl.GameSkillBuyState.GameBuyState_Fail_GoldNotEnough, ShopControl.buySkill(Yellow));
        Assert.Equal(200, ShopControl.getGameGold());
        Assert.Equal(2, ShopControl.getGameSkillNum(Yellow));
        Assert.Equal("mkk", PlayerPrefs.GetString(GoldKey));

        Restart();
        // After restart the values come from the save, with green untouched at 1.
        Assert.Equal(200, ShopControl.getGameGold());
        Assert.Equal(2, ShopControl.getGameSkillNum(Yellow));
        Assert.Equal(1, ShopControl.getGameSkillNum(Green));
    }

    [Fact]
    public void Rebirth_CostRisesWithEachRebirth_StaysAtTheLast_AndFailsWhenShort()
    {
        // Gold is seeded in saved form before boot, so the shop starts with 1450.
        PlayerPrefs.SetString(GoldKey, new MyEncryptInt(1450).readDataEncryptString());
        Boot();
        // Sets the rebirth count back to the start of a round.
        ShopControl.resetBattleRebirthCount();

        // The prices rise through 200, 400 and 800, leaving 1450 - 200 - 400 - 800 = 50, which is
        // saved at once.
        Assert.Equal(200, ShopControl.battleRebirthGold());
        Assert.Equal(ShopControl.GameSkillBuyState.GameBuyState_Success, ShopControl.battleRebirth());
        Assert.Equal(400, ShopControl.battleRebirthGold());
        Assert.Equal(ShopControl.GameSkillBuyState.GameBuyState_Success, ShopControl.battleRebirth());
        Assert.Equal(800, ShopControl.battleRebirthGold());
        Assert.Equal(ShopControl.GameSkillBuyState.GameBuyState_Success, ShopControl.battleRebirth());
        Assert.Equal(50, ShopControl.getGameGold());
        Assert.Equal(new MyEncryptInt(50).readDataEncryptString(), PlayerPrefs.GetString(GoldKey));

        // Past the last configured price the cost stays at 800, and 50 is not enough.
        Assert.Equal(800, ShopControl.battleRebirthGold());
        Assert.Equal(ShopControl.GameSkillBuyState.GameBuyState_Fail_GoldNotEnough, ShopControl.battleRebirth());
        Assert.Equal(50, ShopControl.getGameGold());

        // A reset brings the price back to the first entry.
        ShopControl.resetBattleRebirthCount();
        Assert.Equal(200, ShopControl.battleRebirthGold());
    }

    [Fact]
    public void DownloadedConfig_OverridesFishFields_TheRestComesFromTheBundledOne()
    {
        Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "cryda.op")));
        string json = "{\"fish\":{\"defgold\":1234,\"rebirthdata\":{\"gold\":[50]},\"everydaylogin\":\"1,2,3\"}}";
        // The downloaded config is written to the data directory, DES-encrypted with the game's
        // keys, and sets only three fish fields.
        File.WriteAllText(Path.Combine(dataDir, "crydaserandroidmmsd.op"), MyDESCrypto.EncryptDES(json, MyDESCrypto.DES_Keys));
        Boot();

        JSONObject fish = DownloadShopData.ShopTextJson.GetField("fish");
        Assert.Equal(1234, (int)fish.GetField("defgold").n);
        // adgold is absent from the download and keeps the bundled value, so the fish object is
        // merged field by field rather than replaced.
        Assert.Equal(50, (int)fish.GetField("adgold").n);
        Assert.Equal(1234, ShopControl.getGameGold());
        // Skill prices also still come from the bundled config.
        Assert.Equal(150, ShopControl.getGameSkillPrice(Green));
        ShopControl.resetBattleRebirthCount();
        // The downloaded rebirth list [50] replaces the bundled one.
        Assert.Equal(50, ShopControl.battleRebirthGold());

        // An everydaylogin without 28 numbers falls back to the built-in table (day 1: 200 gold, 1, 0, 1).
        JSONObject day1 = MyContinuousLoginControl.showReward(0);
        Assert.Equal(200, (int)day1.GetField("gold").n);
        Assert.Equal(1, (int)day1.GetField("item3").n);
    }

    [Fact]
    public void DailyReward_TableComesFromTheConfig_AndNothingIsClaimedOffline()
    {
        Boot();
        new GameObject("login").AddComponent<MyContinuousLoginControl>();
        // One frame lets the login control run its Start.
        EngineLoop.Frame(1 / 30f);

        // Index 3 is day 4, because rewards are indexed from 0.
        JSONObject day4 = MyContinuousLoginControl.showReward(3);
        Assert.Equal(250, (int)day4.GetField("gold").n);
        Assert.Equal(1, (int)day4.GetField("item1").n);
        Assert.Equal(1, (int)day4.GetField("item2").n);
        Assert.Equal(0, (int)day4.GetField("item3").n);

        Assert.True(MyContinuousLoginControl.IsLoginEnd);
        // Offline, the login check ends with no reachable reward, so nothing can be claimed and
        // gold stays at 500.
        Assert.Equal(MyContinuousLoginControl.ContiLoginRewardState.loginReward_NotReachable, MyContinuousLoginControl.RewardState);
        Assert.False(MyContinuousLoginControl.isCanPrizeReward());
        Assert.Null(MyContinuousLoginControl.prizeCurrentReward());
        Assert.Equal(500, ShopControl.getGameGold());
    }

    [Fact]
    public void NumbersWithADecimalPointReadTheSameUnderACommaCulture()
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        // The German culture uses a comma as the decimal separator; float.Parse with it would read
        // "1.5" as 15.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            Assert.Equal(1.5f, MyTools.getFloatFromString("1.5"));
            Assert.Equal(0.25d, MyTools.getDoubleFromString("0.25"));
        }
        finally
        {
            // Restores the culture even when an assertion fails, so later tests on this thread are
            // unaffected.
            CultureInfo.CurrentCulture = before;
        }
    }

    // Every host of the game's URLs reaches one listener here, which hears the Cookie header of each request;
    // the login sets a session cookie with attributes (its Domain keeps the engine's own HTTP client from storing it).
    [Fact]
    public void Http_ASessionCookieGoesBackToItsHostOnly_WithoutItsAttributes_AndAPostWithoutBodyIsSent()
    {
        // A free local URL; the listener answers every path under it.
        string url = Harness.FreeUrl() + "/";
        var heard = new List<string>();
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // Serves requests on a background task and records the method, path and Cookie header of
        // each, with an empty header when none is sent.
        System.Threading.Tasks.Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                // Stop makes GetContext throw, which ends the loop.
                try { c = listener.GetContext(); } catch (HttpListenerException) { return; }
                // The list is shared with the test thread.
                lock (heard) heard.Add(c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + c.Request.Headers["Cookie"]);
                // Only the login response sets the cookie, with Domain and Path attributes.
                if (c.Request.Url.AbsolutePath == "/login") c.Response.Headers.Add("Set-Cookie", "sid=1; Domain=a.example; Path=/");
                c.Response.Close(new byte[] { (byte)'o', (byte)'k' }, false);
            }
        });
        Environment.SetEnvironmentVariable("GAME_ONLINE", "1");
        // Online, with the server variable pointing at the listener.
        Environment.SetEnvironmentVariable("GAME_SERVER", url.TrimEnd('/'));
        try
        {
            var replies = new List<string>();
            foreach (var part in new[] {
                new MyHttpDataPart("http://a.example/login", MyHttpType.http_type_get, null, (delegateHttpCallBackString)replies.Add),
                new MyHttpDataPart("http://a.example/next", MyHttpType.http_type_get, null, (delegateHttpCallBackString)replies.Add),
                new MyHttpDataPart("http://b.example/other", MyHttpType.http_type_get, null, (delegateHttpCallBackString)replies.Add),
                new MyHttpDataPart("http://b.example/post", MyHttpType.http_type_post, null, (delegateHttpCallBackString)replies.Add) })
            {
                // Each part is advanced twice before the next one is built, and by the end every
                // reply has arrived in order.
                part.updataHttpData();
                part.updataHttpData();
            }
            Assert.Equal(new[] { "ok", "ok", "ok", "ok" }, replies);
            // Only the second request to the first host carries the cookie, as "sid=1;" without
            // its attributes; the other host gets none, and the POST with a null body still
            // reaches the listener.
            Assert.Equal(new[] { "GET /login ", "GET /next sid=1;", "GET /other ", "POST /post " }, heard);
        }
        finally
        {
            // Puts the variables back for later tests and stops the listener, which ends the
            // background loop.
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            Environment.SetEnvironmentVariable("GAME_ONLINE", "0");
            listener.Stop();
        }
    }
}
