// Issue 3: the game starts, the "Start" scene loads its data and shows the menu, online and offline.
using System.IO;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The expected gold line is built from the config's default gold, read through
    /// Harness.ConfigValue and wrapped in quotes, so these checks follow the config instead of a
    /// fixed number.
    /// </summary>
    static readonly string Gold = "gold \"" + Harness.ConfigValue("fish.defgold") + "\"";

    [Fact]
    public void OnlineStartShowsMenuWithConfigGoldAndDailyReward()
    {
        // Commands run in order, one per line, and the whole session comes back as one string.
        string o = Harness.Play("run 10\nshow\nquit");
        Assert.Contains("scene Start", o);
        Assert.Contains(Gold, o);
        Assert.Contains("reward [button_dayprice_1]", o);
        // Only text after "> show" is checked, so a loading message printed earlier during
        // start-up passes; if "> show" is missing, IndexOf gives -1 and Substring throws.
        Assert.DoesNotContain("Loading...", o.Substring(o.IndexOf("> show")));
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void LaunchReportReachesStatisticsServer()
    {
        using (var server = new Server())
        {
            string data = Harness.TempDir();
            // 30 s of play, 10 s paused, then play up to the checkpoint 5 s after resuming: 35 s, reported at the next launch.
            Harness.Play("run 30\npause\nrun 10\nresume\nrun 10\nquit", data, server);
            // {0} takes the reported play time in seconds; the device id is read from the prefs
            // saved in data.
            string row = "BasicData@fangkuaiyu@{0}@" + Harness.Pref(data, "userDeviceIDKey") + "@mmsd@android@";
            // The first launch has no earlier session, so it reports 0 and its row opens the log.
            Assert.StartsWith(string.Format(row, 0), server.Log);
            // The same data directory and server are reused, so this launch reports the 35 s from
            // the first.
            Harness.Play("run 10\nquit", data, server);
            Assert.Contains(string.Format(row, 35), server.Log);
        }
    }

    [Fact]
    public void SecondStartKeepsDeviceIdAndGold()
    {
        string data = Harness.TempDir();
        string first = Harness.Play("run 10\nclick reward\nclick day1\nshow\nquit", data);
        string id = Harness.Pref(data, "userDeviceIDKey");
        Assert.Contains("gold \"600\"", first); // the config's 500 and the first day's 100
        // The same data directory keeps the prefs, so the saved gold and claimed reward carry
        // over.
        string second = Harness.Play("run 10\nshow\nquit", data);
        Assert.Equal(id, Harness.Pref(data, "userDeviceIDKey"));
        Assert.Contains("gold \"600\"", second);
        Assert.Contains("reward [button_dayprice_4]", second); // claimed today
    }

    [Fact]
    public void OfflineStartShowsMenuToo()
    {
        // This runs with no data directory and no server, with GAME_ONLINE=0 passed as the extra
        // setting.
        string o = Harness.Play("run 10\nshow\nquit", null, null, "GAME_ONLINE=0");
        Assert.Contains(Gold, o);
        Assert.Contains("reward [button_dayprice_4]", o); // no server time, no daily reward
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void ServerVersionBelowMinimumShowsForceUpdateWindow()
    {
        // The server's setup writes ver.json with minVer 2 and an empty androidUrl.
        using (var server = new Server(d => File.WriteAllText(Path.Combine(d, "ver.json"), "{\"minVer\":2,\"maxVer\":3,\"androidUrl\":\"\"}")))
        {
            string o = Harness.Play("run 10\nshow\nclick pnIfForceUpdate/frame/buttons/ok\nquit", null, server);
            Assert.Contains("pnIfForceUpdate", o);
            Assert.DoesNotContain("pnIfNeedUpdate", o);
            // The ok button opens the config's download URL, not the empty androidUrl.
            Assert.Contains("OpenURL: " + Harness.ConfigValue("fish.downloadgameurl"), o);
        }
    }

    [Fact]
    public void VersionReplyWithoutItsFieldsStillShowsMenu()
    {
        using (var server = new Server(d => File.WriteAllText(Path.Combine(d, "ver.json"), "{\"minVer\":2}")))
        {
            string o = Harness.Play("run 10\nshow\nquit", null, server);
            Assert.Contains("verState:  VER_STATE_OFFLine", o);
            Assert.Contains(Gold, o);
        }
    }

    [Fact]
    public void UnknownCommandOrControlIsReportedAndPlayGoesOn()
    {
        // An unknown command and a missing control each print an error, and the commands after
        // them still run.
        string o = Harness.Play("jump\nclick nothing\nrun 10\nshow\nquit");
        Assert.Contains("error: unknown command jump", o);
        Assert.Contains("error: no visible control named nothing", o);
        Assert.Contains(Gold, o);
    }
}
