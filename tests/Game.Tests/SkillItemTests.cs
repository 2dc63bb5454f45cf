// Issue 6: skills and items in a round: a skill button spends one owned skill and drops its item block (green: the two fish,
// blue: ice, yellow: the big fish); the items' effects; the gold block after combos.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Dalnero.Platform;
using Xunit;

/// <summary>
/// Plays rounds with owned skills through a scripted session and checks the printed text: skill
/// button counts, the item blocks that skills drop (digits 1 to 3 in the rows), their effects and
/// the gold block. Game writes the skill counts in saved form into a fresh prefs file before the
/// program starts, and Owned reads them back from prefs, so tests check both the HUD and the save.
/// Count, TapAt, Hud, Blocks and WishTap each parse one part of the show output with regular
/// expressions. TapItem chains the start, the skill click, the fall time and the tap. The gold test
/// also starts its own server, whose config is rewritten before use.
/// </summary>
public class SkillItemTests
{
    /// <summary>
    /// Same key prefix as the shop's skill counts; index 0 is green, 1 blue and 2 yellow.
    /// </summary>
    const string SkillKey = "sc_aomnksssi02011200";

    // The example as one interactive session (seed 1), tutorial off, with these skills owned (green, blue, yellow).
    sealed class Game : Session
    {
        /// <summary>
        /// Counts come in green, blue, yellow order and reach Prepare as its params array.
        /// </summary>
        public Game(int green = 1, int blue = 1, int yellow = 1, Server server = null) : base(Prepare(green, blue, yellow), server) { }

        static string Prepare(params int[] owned)
        {
            string data = Harness.TempDir();
            var skills = new JsonObject();
            // Each count is stored in the saved text form under SkillKey plus its index.
            for (int i = 0; i < 3; i++) skills[SkillKey + i] = new MyEncryptInt(owned[i]).readDataEncryptString();
            // The prefs file is written whole, with the tutorial off and the three skill strings.
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"ints\":{\"tutorial\":0,\"tutorialTheFirstTime\":9},\"strings\":" + skills.ToJsonString() + "}");
            return data;
        }

        /// <summary>
        /// 12 s after start covers the loading screen and the countdown.
        /// </summary>
        public string Start() { return Do("run 10\nclick start\nrun 12\nshow"); }

        /// <summary>
        /// Reads the count from the prefs at call time, so it shows what has been saved at that
        /// moment.
        /// </summary>
        public int Owned(int skill) { var n = new MyEncryptInt(); n.changeDataString(Harness.Pref(Data, SkillKey + skill)); return n.readDataEncrypt(); }
    }

    static string Count(string show, string skill)
    {
        // Matches a button line followed by its count line, so "  green [skill_green]" then "
        // count "2"" gives "2"; it returns "hidden" when the button is not printed.
        Match m = Regex.Match(show, "^  " + skill + @" \[skill_" + skill + "\\]\n    count \"(-?\\d+)\"", RegexOptions.Multiline);
        return m.Success ? m.Groups[1].Value : "hidden";
    }

    // Where `show` prints a block of that character (top row first), as "tap ROW COL".
    static string TapAt(string show, char block)
    {
        // Finds the first row from the top that holds the character, and uses its first index in
        // that row as the column.
        foreach (Match m in Regex.Matches(show, @"^row (\d\d) (\S+)", RegexOptions.Multiline))
            if (m.Groups[2].Value.IndexOf(block) >= 0) return "tap " + int.Parse(m.Groups[1].Value) + " " + m.Groups[2].Value.IndexOf(block);
        return null;
    }

    /// <summary>
    /// Reads the number after a name on the wish line; with "." as the name, the dot matches the
    /// wish letter itself, so the wish count is read.
    /// </summary>
    static int Hud(string show, string name) { return int.Parse(Regex.Match(show, "^wish (.*? )?" + name + @" (\d+)", RegexOptions.Multiline).Groups[2].Value); }

    [Fact]
    public void SkillSpendsOneSavedStartsCooldownsAndDropsItsBlock_AlsoInASecondRound()
    {
        using (var g = new Game(green: 3))
        {
            string o = g.Start();
            // The starting counts come from Prepare.
            Assert.Equal(("3", "1", "1"), (Count(o, "green"), Count(o, "blue"), Count(o, "yellow")));
            o = g.Do("click green\nclick blue\nshow"); // blue within the shared cooldown (1.5 s): nothing
            Assert.Equal(("2", "1"), (Count(o, "green"), Count(o, "blue")));
            // The spent skill is saved at once.
            Assert.Equal(2, g.Owned(0));
            o = g.Do("click green\nshow"); // within green's own cooldown (8 s): nothing
            Assert.Equal("2", Count(o, "green"));
            // Green's item block is on the board right after the click.
            Assert.NotNull(TapAt(o, '1')); // the green skill's block
            o = g.Do("click blue\nrun 1\nshow");
            Assert.Equal("hidden", Count(o, "blue")); // none left
            Assert.Equal(0, g.Owned(1));
            Assert.NotNull(TapAt(o, '2'));
            // After 5 more seconds, a green click spends one more.
            Assert.Equal("1", Count(g.Do("run 5\nclick green\nshow"), "green"));

            // Restarts through pause and confirm, then waits 16 s for loading and the countdown;
            // the counts carry over from the save.
            o = g.Do("click pause\nclick restart\nclick pnRestartConfirm/ok\nrun 16\nshow");
            Assert.Equal(("1", "hidden", "1"), (Count(o, "green"), Count(o, "blue"), Count(o, "yellow")));
            o = g.Do("click yellow\nclick green\nshow");
            // Yellow spends its last one, and green, clicked right after, is held by the shared
            // cooldown.
            Assert.Equal(("1", "hidden"), (Count(o, "green"), Count(o, "yellow")));
            Assert.NotNull(TapAt(o, '3'));
            o = g.Do("run 1\nclick green\nshow");
            Assert.Equal("hidden", Count(o, "green"));
            // Every skill is at zero in the save.
            Assert.Equal((0, 0, 0), (g.Owned(0), g.Owned(1), g.Owned(2)));
        }
    }

    // An item block dropped by its skill, tapped: what `show` printed right after the tap.
    static string TapItem(Game g, string skill, char block)
    {
        string o = g.Start();
        // The skill's block gets 3 s to fall before it is looked up and tapped.
        o = g.Do("click " + skill + "\nrun 3\nshow");
        Assert.True(TapAt(o, block) != null, o);
        return g.Do(TapAt(o, block) + "\nshow");
    }

    /// <summary>
    /// Counts colour letters in all rows, falling or landed; item digits and empty cells are not
    /// counted.
    /// </summary>
    static int Blocks(string show) { return Regex.Matches(show, @"^row \d\d (\S+)", RegexOptions.Multiline).Sum(m => m.Groups[1].Value.Count(char.IsLetter)); }

    [Fact]
    public void Item1_TwoFishSweepAwayTheBlocksTheyTouch()
    {
        using (var g = new Game())
        {
            string o = TapItem(g, "green", '1');
            Assert.Contains("items Item1", o);
            string after = g.Do("run 1\nshow");
            Assert.DoesNotContain("items", after); // over after its swim
            // After its swim there are fewer blocks than right after the tap.
            Assert.True(Blocks(after) < Blocks(o), o + after);
        }
    }

    [Fact]
    public void Item2_IceBreaksTheNeighboursThenSlowBlocksOfTheWishedColourOnly()
    {
        using (var g = new Game())
        {
            string o = TapItem(g, "blue", '2');
            Assert.Contains("items Item2 wished-colour-only fall x0.2", o);
            o = g.Do("run 4\nshow");
            char wish = Regex.Match(o, "^wish (.)", RegexOptions.Multiline).Groups[1].Value[0];
            // Four seconds later, every falling (lower-case) block has the wished colour.
            Assert.All(Regex.Matches(o, @"^row \d\d (\S+)", RegexOptions.Multiline).SelectMany(m => m.Groups[1].Value).Where(char.IsLower), ch => Assert.Equal(char.ToLower(wish), ch));
            // Seven seconds more and the effect is over.
            Assert.DoesNotContain("items", g.Do("run 7\nshow"));
        }
    }

    [Fact]
    public void Item3_TheBigFishPausesTheBoardEachTouchCountsABlockOfTheWishedColour()
    {
        using (var g = new Game())
        {
            string o = g.Start();
            o = g.Do("click yellow\nrun 3\nshow");
            string tap = TapAt(o, '3');
            o = g.Do(tap + "\nshow");
            Assert.Contains("items Item3 paused", o);
            // Three more taps on the same cell while the big fish is shown.
            string touched = g.Do(tap + "\n" + tap + "\n" + tap + "\nshow");
            // Each touch lowers the wish count by one, so three touches take it down by 3.
            Assert.Equal(Hud(o, ".") - 3, Hud(touched, "."));
            Assert.True(Hud(touched, "score") > Hud(o, "score"), touched);
            Assert.DoesNotContain("items", g.Do("run 8\nshow")); // its clip ended it: play resumes
        }
    }

    [Fact]
    public void Item4_GoldBlockAfterACombo_CoinsFlyGoldAddsUpAndIsPaidAtGameOver()
    {
        // The server's config with gold blocks from the start after one combo (shipped: after 60 s and 5 combos).
        using (var server = new Server(d =>
        {
            JsonNode c = JsonNode.Parse(File.ReadAllText(Path.Combine(d, "config.json")));
            // Gold blocks can appear from time 0, after a single combo.
            c["fish"]["goldcreatdata"]["creattime"] = 0; c["fish"]["goldcreatdata"]["creatcombonum"] = 1;
            // The rewritten config is saved, encrypted, as the downloaded config in the server's
            // data directory.
            File.WriteAllText(Path.Combine(d, "crydaserandroidmmsd.op"), MyDESCrypto.EncryptDES(c.ToJsonString(), MyDESCrypto.DES_Keys));
        }))
        using (var g = new Game(server: server))
        {
            string o = g.Start();
            // Up to 200 steps of wished taps or half-second waits, until the HUD gold rises.
            for (int i = 0; i < 200 && Hud(o, "gold") == 0; i++) o = g.Do((WishTap(o) ?? "run 0.5") + "\nshow");
            int gold = Hud(o, "gold");
            Assert.True(gold > 0, o);
            Assert.Contains(" coins ", o); // flying to the gold label
            o = g.Do("run 60\nclick give_up\nshow"); // (past the rebirth offer)
            Assert.True(o.Contains("pnStatistic"), o);
            int paid = int.Parse(Regex.Match(o, "gold \"(\\d+)\"").Groups[1].Value);
            // Statistics pay at least the gold shown during play.
            Assert.True(paid >= gold, o);
            var saved = new MyEncryptInt(); saved.changeDataString(Harness.Pref(g.Data, "sc_aomnssggtt01100"));
            // The saved gold is the starting 500 plus what was paid.
            Assert.Equal(500 + paid, saved.readDataEncrypt());
        }
    }

    // A tap on a landed group of the wished colour no bigger than the wish (none touching a falling block of its colour).
    static string WishTap(string show)
    {
        Match w = Regex.Match(show, @"^wish (.) (\d+)", RegexOptions.Multiline);
        // Keys the rows by their printed row number.
        var rows = Regex.Matches(show, @"^row (\d\d) (\S+)", RegexOptions.Multiline).ToDictionary(m => int.Parse(m.Groups[1].Value), m => m.Groups[2].Value);
        char wish = w.Groups[1].Value[0];
        // Cells off the board read as '.', so the flood stops at the edges.
        Func<int, int, char> at = (r, c) => rows.ContainsKey(r) && c >= 0 && c < rows[r].Length ? rows[r][c] : '.';
        // Starts from each cell holding the wish letter, in row order; a cell already in an
        // earlier group is flooded again.
        foreach (var start in rows.Keys.SelectMany(r => Enumerable.Range(0, rows[r].Length).Select(c => (r, c))).Where(p => at(p.r, p.c) == wish))
        {
            var group = new System.Collections.Generic.List<(int r, int c)> { start };
            bool settled = true;
            for (int i = 0; i < group.Count; i++)
                foreach (var (dr, dc) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                {
                    var n = (r: group[i].r + dr, c: group[i].c + dc);
                    // A falling block of the wished colour next to the group makes it unsettled.
                    if (at(n.r, n.c) == char.ToLower(wish)) settled = false;
                    else if (at(n.r, n.c) == wish && !group.Contains(n)) group.Add(n);
                }
            // Taps the first cell of the first settled group no larger than the wish count, such
            // as a group of 3 against a wish of 5; unlike Board.WishGroup, it does not look for
            // the largest group.
            if (settled && group.Count <= int.Parse(w.Groups[2].Value)) return "tap " + start.r + " " + start.c;
        }
        // Null when no group qualifies, and the caller then waits.
        return null;
    }
}
