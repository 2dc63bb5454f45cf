// Issue 4: each job of the start menu, played from its buttons through the example.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns the output from the last echo of that command onward, so asserts see only what it
    /// and later commands printed; a command never echoed gives LastIndexOf -1, and Substring then
    /// throws.
    /// </summary>
    static string After(string o, string command) { return o.Substring(o.LastIndexOf("> " + command)); }

    [Fact]
    public void SettingsShowSavedStatesAndTutorialSwitchSaves()
    {
        // The data folder is kept in a local so the saved prefs can be read after the process has
        // ended.
        string data = Harness.TempDir();
        string o = Harness.Play("run 10\nclick setting\nshow\nclick tutorial\nclick pnSetting/close\nclick setting\nshow\nquit", data);
        // This is the state before the tutorial click; After(o, "show") below takes the last show,
        // after the popup was closed and reopened.
        string first = o.Substring(o.IndexOf("> show"));
        Assert.Contains("music [button_music_on]", first);
        Assert.Contains("sound [button_sound_on]", first);
        Assert.Contains("  tutorial\n", first); // off: no check mark
        Assert.Contains("tutorial [button_ok]", After(o, "show"));
        // Pref looks in strings, then ints, then floats of playerprefs.json, so the switch must be
        // saved under the key "tutorial".
        Assert.Equal("1", Harness.Pref(data, "tutorial"));
    }

    [Fact]
    public void DailyRewardClaimedOnceAddsGoldAndSkillAndPopupCloses()
    {
        string data = Harness.TempDir();
        string o = Harness.Play("run 10\nclick reward\nclick day1\nshow\nclick day1\nclick reward_container\nshow\nclick shop\nshow\nquit", data);
        // One match only: the second click on day1 must not credit the reward again.
        Assert.Single(Regex.Matches(o, "\"gold\":100"));
        // Split("> show")[1] holds the first show's tree and [2] the second's, so the container is
        // there before the close click and gone after it.
        Assert.Contains("  reward_container", o.Split("> show")[1]);
        Assert.DoesNotContain("  reward_container", o.Split("> show")[2]);
        // 500 starting gold plus the 100 of the day's reward gives 600.
        Assert.Contains("gold \"600\"", After(o, "show"));
        Assert.Contains("own_number \"2\"", After(o, "show")); // the first day's green skill
        Assert.Contains("gold \"600\"", Harness.Play("run 10\nshow\nquit", data)); // saved
    }

    [Fact]
    public void ShopBuysSkillsWithGoldAndShowsNoMoneyWhenShort()
    {
        string data = Harness.TempDir();
        string o = Harness.Play("run 10\nclick shop\nclick 1_dudu_panel/buy\nclick 2_lengmian_panel/buy\nclick 3_baozou_panel/buy\nshow\nclick Panel 1/close\nshow\nquit", data);
        string shop = After(o, "click 3_baozou_panel/buy");
        Assert.Contains("gold \"150\"", shop); // 500 - 150 - 200; 300 is too much
        Assert.Contains("coin \"150\"", shop);
        // "(\n.*){6}" puts own_number on the sixth line below the panel's line, so the count is
        // the one of that panel; the bought skill shows 2, the unbought one 1.
        Assert.Matches("1_dudu_panel(\n.*){6}own_number \"2\"", shop);
        Assert.Matches("3_baozou_panel(\n.*){6}own_number \"1\"", shop);
        Assert.Contains("\nnomoney", shop);
        Assert.DoesNotContain("pnShop", After(o, "click Panel 1"));
        // A second process on the same data must see the spent gold and the bought skill again.
        string again = Harness.Play("run 10\nclick shop\nshow\nquit", data);
        Assert.Contains("gold \"150\"", again);
        Assert.Matches("2_lengmian_panel(\n.*){6}own_number \"2\"", again);
    }

    [Fact]
    public void GoldPacksAnswerUnpaidAndGoldStays()
    {
        // No data folder is given, so this play starts from fresh data and the shared server.
        string o = Harness.Play("run 10\nclick charge\nclick 1_pile_panel/buy\nclick 2_bag_panel/buy\nclick 3_box_panel/buy\nshow\nquit");
        foreach (string pack in new[] { "001", "002", "003" }) Assert.Single(Regex.Matches(o, "Billing: paycode " + pack + " not paid")); // one request a tap
        Assert.Contains("IAPShoppingFail", o);
        Assert.Contains("gold \"500\"", After(o, "show"));
    }

    // The paid answer: the example's Program runs in this test, in a load context of its own (fresh statics as a new process),
    // with the billing stand-in switched to paid there.
    [Fact]
    public void PaidGoldPackCreditsConfigGoldAndReportsIap()
    {
        using (var server = new Server())
        {
            string o = PlayPaid("run 10\nclick charge\nclick 3_box_panel/buy\nrun 1\nshow\nquit", server);
            Assert.Single(Regex.Matches(o, "Billing: paycode 003 paid"));
            // Pack 003 is the third entry, index 2, of fish.iapgolds, added to the 500 starting
            // gold.
            int gold = 500 + (int)System.Text.Json.Nodes.JsonNode.Parse(Harness.ConfigValue("fish.iapgolds"))[2];
            Assert.Contains("gold \"" + gold + "\"", After(o, "show"));
            // The server is this test's own, so its log holds only this play's IAP line.
            Assert.Single(Regex.Matches(server.Log, "IAP@"));
            Assert.Contains("IAP@fangkuaiyu@2003@", server.Log);
        }
    }

    static string PlayPaid(string commands, Server server)
    {
        string dll = Harness.Built("example", "Example.dll");
        var context = new Isolated(dll);
        // The settings Harness.Play gives a child process are set on the test process itself,
        // since Main runs in it; they stay set after this test, and the assembly's disabled
        // parallelization keeps other tests from running meanwhile.
        foreach (var s in new[] { "GAME_DATA=" + Harness.TempDir(), "GAME_SERVER=" + server.Url, "GAME_SEED=1", "GAME_ONLINE=1" })
            Environment.SetEnvironmentVariable(s.Split('=')[0], s.Substring(s.IndexOf('=') + 1));
        // Console input and output are swapped for the play and restored in finally, even when
        // Main throws, so later tests print normally.
        TextReader input = Console.In; TextWriter output = Console.Out;
        var o = new StringWriter();
        try
        {
            Assembly example = context.LoadFromAssemblyPath(dll);
            // Stubs is loaded by name through Isolated.Load, so the flag is set on the copy the
            // isolated Program uses, not on the test's own.
            context.LoadFromAssemblyName(new AssemblyName("Stubs")).GetType("GameActivity").GetField("billingAnswersPaid").SetValue(null, true);
            Console.SetIn(new StringReader(commands + "\n")); Console.SetOut(o);
            // An exception in Main reaches the test wrapped in a TargetInvocationException.
            example.GetType("Program").GetMethod("Main").Invoke(null, new object[] { new string[0] });
        }
        finally { Console.SetIn(input); Console.SetOut(output); context.Unload(); }
        return o.ToString();
    }

    // Loads the example and the assemblies beside it anew, not the test's own copies.
    class Isolated : AssemblyLoadContext
    {
        readonly AssemblyDependencyResolver resolver;
        /// <summary>
        /// The second argument makes the context collectible, which Unload needs.
        /// </summary>
        public Isolated(string dll) : base("paid", true) { resolver = new AssemblyDependencyResolver(dll); }
        /// <summary>
        /// A name the resolver cannot place returns null, which leaves it to the default context.
        /// </summary>
        protected override Assembly Load(AssemblyName name) { string p = resolver.ResolveAssemblyToPath(name); return p == null ? null : LoadFromAssemblyPath(p); }
    }

    [Fact]
    public void ShopShowsFreeLabelAndNoVideoTipAsNoAdCanPlay()
    {
        string o = After(Harness.Play("run 10\nclick charge\nshow\nquit"), "show");
        Assert.Contains("free \"free\"", o);
        Assert.Contains("Label \"no video now\"", o);
        // The cost label must equal fish.adgold of the server's config.
        Assert.Contains("cost \"" + Harness.ConfigValue("fish.adgold") + "\"", o);
        Assert.DoesNotContain("watch_for_gold", o);
    }

    [Fact]
    public void RankingAsksNameSubmitsAndShowsRank()
    {
        // A fresh server holds only this test's entry, so Ann ranks 1.
        using (var server = new Server())
        {
            string data = Harness.TempDir();
            string o = Harness.Play("run 10\nclick ranking\nclick pnNaming/ok\nshow\ntype pnNaming/name Ann\nclick pnNaming/ok\nshow\nclick tab_friends\nclick tab_all\nquit", data, server);
            Assert.Contains("something wrong with the server", o); // no name typed: nothing saved
            Assert.DoesNotContain("pnRanking", o.Split("> show")[1]);
            Assert.Equal("Ann", Harness.Pref(data, "player_name"));
            Assert.Matches("Scroll Panel\n +odd\\(Clone\\)\n +rank \"1\"\n +name \"Ann\"\n +score \"0\"", After(o, "show"));
            string again = Harness.Play("run 10\nclick ranking\nshow\nquit", data, server);
            Assert.DoesNotContain("pnNaming", After(again, "show"));
            Assert.Contains("name \"Ann\"", After(again, "show"));
            // A better score from a later round is sent again on the next opening.
            string prefs = Path.Combine(data, "playerprefs.json");
            // Puts HighScore 30 first into the ints object; it works only while the saved text
            // holds "ints":{ with no space, else Replace changes nothing.
            File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"ints\":{", "\"ints\":{\"HighScore\":30,"));
            string later = Harness.Play("run 10\nclick ranking\nshow\nquit", data, server);
            Assert.Matches("name \"Ann\"\n +score \"30\"", After(later, "show"));
            Assert.DoesNotContain("Exception", o + again + later);
        }
    }

    [Fact]
    public void EscapeOnMenuEndsGameThroughExitDialog()
    {
        string o = Harness.Play("run 10\nkey Escape\nshow\nquit");
        Assert.Contains("Exit dialog: confirmed", o);
        Assert.Contains("Application.Quit", o);
        // The process ends at the confirmed exit, so the later show is never echoed.
        Assert.DoesNotContain("> show", o);
    }

    [Fact]
    public void UpdateWindowOpensDownloadUrl()
    {
        // prepare runs after the data copy, so this ver.json replaces the copied one before the
        // server starts.
        using (var server = new Server(d => File.WriteAllText(Path.Combine(d, "ver.json"), "{\"minVer\":1,\"maxVer\":3,\"androidUrl\":\"\"}")))
        {
            string o = Harness.Play("run 10\nclick pnIfNeedUpdate/frame/buttons/ok\nshow\nquit", null, server);
            // With androidUrl empty, the URL opened must be the config's fish.downloadgameurl.
            Assert.Contains("OpenURL: " + Harness.ConfigValue("fish.downloadgameurl"), o);
            Assert.DoesNotContain("pnIfNeedUpdate", After(o, "show"));
        }
    }
}
