// Issue 7: the first-run tutorial, played from the start button: its pages, its steps, the tap that ends it, and the switch that brings it back.
using System.IO;
using Xunit;

public class TutorialTests
{
    const string Pages = "click rightButton\nclick rightButton\nclick start_btn\nrun 9\nshow\n";

    [Fact]
    public void FirstRunGoesThroughEveryStepIntoPlayAndTheNextRunStartsWithout()
    {
        string data = Harness.TempDir();
        string[] s = Harness.Play("run 10\nclick start\nrun 5\nshow\n" + Pages + "run 18\ntap 0 1\nshow\nrun 20\ntap 0 1\nshow\nrun 16\nshow\ntap 3 3\nrun 2\nshow\nquit", data).Split("> show");
        Assert.Contains("tutorial_index_icon_1 (checked)", s[1]); // the pages wait before the countdown
        Assert.DoesNotContain("wish", s[1]);
        Assert.Contains("tutorial_above \"需击碎3个红块\"", s[2]); // break 3 red
        Assert.Contains("wish R 3", s[2]);
        Assert.DoesNotContain("skills", s[2]); // hidden while the tutorial runs
        Assert.Contains("wish R 1", s[3]); // the red pair it dropped; then one more
        Assert.Contains("tutorial_above \"真棒! 新的需求来了\"", s[4]); // the single red: a new wish, same colours merge
        Assert.DoesNotContain("wish R", s[4]);
        Assert.Contains("tutorial_under \"点击屏幕,交给你了!\"", s[5]);
        Assert.Contains("skills", s[6]); // a tap on tutorialBG: normal play
        Assert.Equal("0", Harness.Pref(data, "tutorial"));
        Assert.DoesNotContain("Exception", string.Join("", s));
        string next = Harness.Play("run 10\nclick start\nrun 12\nshow\nquit", data);
        Assert.DoesNotContain("tutorial_", next);
        Assert.Contains("wish ", next);
    }

    [Fact]
    public void TapOnAShapeTheTaskDoesNotAskForLeavesItOnTheBoard()
    {
        string[] s = Harness.Play("run 10\nclick start\nrun 5\n" + Pages + "run 18\ntap 0 5\nrun 2\nshow\ntap 0 1\nshow\nquit").Split("> show");
        Assert.Contains("row 00 .R..BBB.", s[2]); // the blue shape: not the task's colour, so nothing happens to it
        Assert.Contains("row 00 ....BBB.", s[3]);
        Assert.Contains("wish R 1", s[3]);
    }

    [Fact]
    public void SettingsSwitchBringsTheTutorialBack()
    {
        string data = Harness.TempDir();
        File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"ints\":{\"tutorial\":0,\"tutorialTheFirstTime\":9}}");
        string[] s = Harness.Play("run 10\nclick setting\nclick tutorial\nclick pnSetting/close\nclick start\nrun 5\nshow\n" + Pages + "quit", data).Split("> show");
        Assert.Contains("tutorial_pages", s[1]);
        Assert.DoesNotContain("tutorial_pages", s[2]);
        Assert.Contains("tutorial_above", s[2]);
        Assert.Contains("wish R 3", s[2]);
    }
}
