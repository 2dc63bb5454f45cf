// Issue 5: a round of play from the start button, as a user plays it: the loading screen, the board, taps,
// the three defeats, what follows them, and pause, settings, restart and quit during play.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Drives whole rounds through a scripted session: each test builds a Game on a fresh data
/// directory, sends newline-separated commands such as run, click, tap, key and show through Do,
/// and checks the text the session prints. Board parses that printed text into a 12 by 8 grid plus
/// the wish letter, the wish count and the score. It also finds settled same-colour groups, so
/// helpers can pick taps that are allowed or that end the round. ScoreAbove and WrongTap build on
/// Board to reach a score or force the wrong-colour defeat, and most tests chain them after Start.
/// The seconds given to run are part of what each test checks, since panels, falls and defeats are
/// expected after set waits.
/// </summary>
public class RoundTests
{
    // The example as one interactive session: commands in, what they printed out (the shared server stand-in, seed 1).
    sealed class Game : Session
    {
        // With the first-run tutorial already seen and switched off, unless tutorialOff is false.
        public Game(string data = null, bool tutorialOff = true) : base(Prepare(data ?? Harness.TempDir(), tutorialOff)) { }

        static string Prepare(string data, bool tutorialOff)
        {
            string prefs = Path.Combine(data, "playerprefs.json");
            // The prefs file is written only when it does not exist yet, so a second Game on the
            // same directory keeps what the first one saved.
            if (tutorialOff && !File.Exists(prefs)) File.WriteAllText(prefs, "{\"ints\":{\"tutorial\":0,\"tutorialTheFirstTime\":9}}");
            return data;
        }

        /// <summary>
        /// Each call prints and parses a new snapshot; a Board never changes after it is made, so
        /// callers must build a new one after every command.
        /// </summary>
        public Board Show() { return new Board(Do("show")); }

        // From the start menu into a running round (the 3 s loading screen, the 4 s countdown, a first pile).
        public Board Start(float seconds = 12) { Do("run 10\nclick start\nrun " + seconds); return Show(); }
    }

    // The board and HUD that `show` prints: rows top first, a letter per colour (lower case while falling).
    sealed class Board
    {
        /// <summary>
        /// The raw printed text is kept so assertions can search it for panels and scenes and show
        /// it as their failure message.
        /// </summary>
        public readonly string Text;
        /// <summary>
        /// Indexed [row, column] with row 0 at the top; cells of rows the output did not print stay
        /// '\0', which matches no colour letter.
        /// </summary>
        public readonly char[,] Cells = new char[12, 8];
        public readonly char Wish;
        /// <summary>
        /// -1 marks that no wish line was found, for example while a menu or the loading screen is
        /// printed.
        /// </summary>
        public readonly int Count = -1, Score = -1;

        public Board(string show)
        {
            Text = show;
            // The two-digit row number is used directly as the array index, and only the first
            // eight characters of the row text are read, one per column.
            foreach (Match m in Regex.Matches(show, @"^row (\d\d) (\S+)", RegexOptions.Multiline))
                for (int c = 0; c < 8; c++) Cells[int.Parse(m.Groups[1].Value), c] = m.Groups[2].Value[c];
            // Expects the wish letter, the wish count and then the score, so "wish R 7 score 40"
            // gives Wish 'R', Count 7 and Score 40.
            Match w = Regex.Match(show, @"^wish (.) (\d+) score (\d+)", RegexOptions.Multiline);
            if (w.Success) { Wish = w.Groups[1].Value[0]; Count = int.Parse(w.Groups[2].Value); Score = int.Parse(w.Groups[3].Value); }
        }

        // The groups of one colour: same-letter neighbours of landed blocks, none touching a same-coloured falling one.
        public List<List<(int r, int c)>> Groups(Func<char, bool> colour)
        {
            // Holds cells already placed in any group, including groups later dropped, so each
            // cell is flooded at most once.
            var seen = new HashSet<(int, int)>();
            var groups = new List<List<(int r, int c)>>();
            for (int r = 0; r < 12; r++)
                for (int c = 0; c < 8; c++)
                {
                    // Only a cell passing the colour test can start a group; its neighbours are
                    // then compared with that starting letter, not with the test.
                    if (!colour(Cells[r, c]) || !seen.Add((r, c))) continue;
                    var g = new List<(int r, int c)> { (r, c) };
                    bool settled = true;
                    // The loop grows over the list itself: g.Count rises as neighbours are added,
                    // so it runs until no new cell joins.
                    for (int i = 0; i < g.Count; i++)
                        foreach (var (dr, dc) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                        {
                            int nr = g[i].r + dr, nc = g[i].c + dc;
                            // Off-board neighbours and other colours are skipped; ToUpper lets a
                            // falling neighbour of the same colour reach the next check.
                            if (nr < 0 || nc < 0 || nr >= 12 || nc >= 8 || char.ToUpper(Cells[nr, nc]) != Cells[r, c]) continue;
                            // A falling same-colour neighbour marks the whole group unsettled, but
                            // the flood goes on so its other cells end up in seen and are not
                            // tried again.
                            if (char.IsLower(Cells[nr, nc])) settled = false;
                            else if (seen.Add((nr, nc))) g.Add((nr, nc));
                        }
                    // Unsettled groups are dropped; for example, three landed R cells with a
                    // falling r beside one of them yield no group at all.
                    if (settled) groups.Add(g);
                }
            return groups;
        }

        /// <summary>
        /// Returns the largest of the settled groups in the wish letter whose size passes the test,
        /// or null when none qualify, which callers answer by waiting.
        /// </summary>
        public List<(int r, int c)> WishGroup(Func<int, bool> size) { return Groups(ch => ch == Wish).Where(g => size(g.Count)).OrderByDescending(g => g.Count).FirstOrDefault(); }
        // A block of another colour, landed or falling.
        public (int r, int c)? Other()
        {
            // Scans from the top row, left to right, and returns the first match, so the same
            // board always gives the same cell.
            for (int r = 0; r < 12; r++)
                for (int c = 0; c < 8; c++)
                    if ("RYBG".IndexOf(char.ToUpper(Cells[r, c])) >= 0 && char.ToUpper(Cells[r, c]) != Wish) return (r, c);
            // Null when every coloured block on the board has the wished colour.
            return null;
        }
    }

    /// <summary>
    /// The command takes the row first and then the column, in the same order as the Cells indices.
    /// </summary>
    static string Tap((int r, int c) cell) { return "tap " + cell.r + " " + cell.c; }

    // Taps groups of the wished colour (no more blocks than wished) until the score passes min.
    static Board ScoreAbove(Game g, int min)
    {
        Board b = g.Show();
        // At most 80 steps, each a tap or half a second of play; the size limit is read from the
        // board of the current step.
        for (int i = 0; i < 80 && b.Score <= min; i++)
        {
            // The group is capped at the current count so the tap never takes more blocks than
            // wished, which would end the round.
            var group = b.WishGroup(n => n <= b.Count);
            // The tap and a new show go in one Do, so the next step sees the board right after the
            // tap.
            b = new Board(g.Do((group != null ? Tap(group[0]) : "run 0.5") + "\nshow"));
        }
        // Fails with the last board text if 80 steps did not get the score past min.
        Assert.True(b.Score > min, b.Text);
        return b;
    }

    // A tap on a block of another colour: the camera zooms and shakes, then the round ends.
    static string WrongTap(Game g, Board b)
    {
        // Waits up to 20 half-second steps, 10 s of play, for a block in a colour that is not
        // wished.
        for (int i = 0; i < 20 && b.Other() == null; i++) b = new Board(g.Do("run 0.5\nshow"));
        Assert.True(b.Other() != null, b.Text);
        // The 4 s run covers the zoom and shake before the end of the round is printed.
        return g.Do(Tap(b.Other().Value) + "\nrun 4\nshow");
    }

    [Fact]
    public void StartLeadsThroughLoadingToTheBoardWhereBlocksFall()
    {
        using (var g = new Game())
        {
            // One second after start the loading scene is still up, so its tip can be read.
            string loading = g.Do("run 10\nclick start\nrun 1\nshow");
            Assert.Contains("scene MyLoadingScene", loading);
            string tip = Regex.Match(loading, "^tip (.+)$", RegexOptions.Multiline).Groups[1].Value.Trim();
            // The tip must appear as a quoted string in the server's config file under the
            // repository root.
            Assert.Contains("\"" + tip + "\"", File.ReadAllText(Path.Combine(Harness.Root, "stubs", "Server", "data", "config.json")));
            // 1 + 11 s is the same 12 s that Start waits, past the loading screen and the
            // countdown.
            Board b = new Board(g.Do("run 11\nshow"));
            Assert.Contains("scene Main", b.Text);
            // A new wish asks for between 5 and 10 blocks.
            Assert.InRange(b.Count, 5, 10);
            // Only upper-case colour letters pass, so at least one block must have landed.
            Assert.Contains(b.Cells.Cast<char>(), ch => "RYBG".IndexOf(ch) >= 0);
            Assert.DoesNotContain("Exception", loading + b.Text);
        }
    }

    [Fact]
    public void TapOnWishedGroupScoresAndCountsTheWishDown()
    {
        using (var g = new Game())
        {
            Board b = g.Start();
            // The group must be strictly smaller than the count, so the tap cannot fulfil the wish
            // and the wish letter must stay the same.
            var group = b.WishGroup(n => n < b.Count);
            // Waits up to 10 s for such a group to settle.
            for (int i = 0; i < 20 && group == null; i++) { b = new Board(g.Do("run 0.5\nshow")); group = b.WishGroup(n => n < b.Count); }
            Board after = new Board(g.Do(Tap(group[0]) + "\nshow"));
            Assert.Equal(b.Wish, after.Wish);
            int n = b.Count - after.Count; // the group as linked (a block links to its neighbours a second after it lands)
            Assert.InRange(n, 1, group.Count);
            // The score is checked as an absolute value because this is the round's first tap:
            // n*(n-1)*5+10 plus a bonus, so n = 5 gives 110 + 50 = 160 and n = 2 gives 20 + 0 =
            // 20.
            Assert.Equal((n * (n - 1) * 5 + 10) + (n > 8 ? 300 : n > 6 ? 100 : n > 4 ? 50 : n > 2 ? 30 : 0), after.Score);
            // Appraisal text is expected only above two blocks; for example, n = 5 shows GOOD!.
            if (n > 2) Assert.Contains("text appraisal_text \"" + (n > 8 ? "PERFECT!" : n > 6 ? "GREAT!" : n > 4 ? "GOOD!" : "COOL!") + "\"", after.Text);
        }
    }

    [Fact]
    public void WrongColourEndsTheRoundWithThatReasonAndQuitGoesToTheMenu()
    {
        using (var g = new Game())
        {
            // The wrong tap comes right after the start, before anything is scored.
            string o = WrongTap(g, g.Start());
            Assert.Contains("pnStatistic", o);
            Assert.Contains("died_wrong_color", o);
            Assert.Contains("wrong_color \"wrong colour\"", o);
            // Only the wrong-colour reason is printed, not the water one.
            Assert.DoesNotContain("died_water", o);
            // A fresh data directory and no points give a high score of 0.
            Assert.Contains("high_score \"0\"", o);
            // Quit from the statistics panel needs 4 s to reach the start scene.
            Assert.Contains("scene Start", g.Do("click pnStatistic/quit\nrun 4\nshow"));
        }
    }

    [Fact]
    public void MoreBlocksThanWishedEndsTheRound()
    {
        using (var g = new Game())
        {
            Board b = g.Start(8);
            List<(int r, int c)> over = null;
            // Each pass first checks whether to stop: once the wish is down to one or two, a
            // settled wished group larger than the count is the tap that overshoots. There are up
            // to 100 passes.
            for (int i = 0; i < 100 && (over = b.Count <= 2 ? b.WishGroup(n => n > b.Count) : null) == null; i++)
            {
                // Bring the wish down to one or two blocks, then wait for a bigger group of its colour, linked a second after landing.
                var small = b.Count > 2 ? b.WishGroup(n => n <= b.Count - 1) : null;
                // A group of at most count - 1 brings the count down without reaching zero; when
                // there is none, the pass waits half a second.
                b = new Board(g.Do((small != null ? Tap(small[0]) : "run 0.5") + "\nshow"));
            }
            // Taps the oversized group and waits for the end-of-round panel.
            string o = g.Do(Tap(over[0]) + "\nrun 4\nshow");
            Assert.True(o.Contains("died_too_many"), b.Text + o);
            // The printed overshoot is the group size minus the wish count, so a group of 4
            // against a wish of 2 gives "2".
            Assert.Contains("too_many_count \"" + (over.Count - b.Count) + "\"", o);
        }
    }

    [Fact]
    public void WaterReachingTheFishEndsTheRoundAndRestartPlaysAgain()
    {
        using (var g = new Game())
        {
            g.Start();
            // A minute without taps lets the water rise to the fish.
            string o = g.Do("run 60\nshow");
            Assert.Contains("died_water", o);
            Assert.Contains("water \"the water reached the fish\"", o);
            // Restart from the statistics panel goes straight to the loading scene, with no
            // confirm panel.
            Assert.Contains("scene MyLoadingScene", g.Do("click pnStatistic/restart\nshow"));
            Board b = new Board(g.Do("run 10\nshow"));
            Assert.Contains("scene Main", b.Text);
            // The new round starts at score 0, with no statistics panel left over.
            Assert.Equal(0, b.Score);
            Assert.DoesNotContain("pnStatistic", b.Text);
        }
    }

    [Fact]
    public void RebirthWithGoldClearsTheBoardThenNoMoneyAndOnToStatistics()
    {
        using (var g = new Game())
        {
            g.Start();
            // The defeat comes after more than 100 points, and the offer that follows is a rebirth
            // paid with gold.
            Board b = ScoreAbove(g, 100);
            string o = WrongTap(g, b);
            Assert.Contains("rebirth_without_ad", o);
            Assert.Contains("value \"200\"", o); // the config's first rebirth price
            Board reborn = new Board(g.Do("click rebirth\nrun 1\nshow"));
            Assert.DoesNotContain("pnRebirth", reborn.Text);
            // After the rebirth no landed, upper-case block is left, and the score is kept.
            Assert.DoesNotContain(reborn.Cells.Cast<char>(), ch => char.IsUpper(ch));
            Assert.Equal(b.Score, reborn.Score);
            Board later = new Board(g.Do("run 8\nshow"));
            // Blocks fall again within 8 s.
            Assert.Contains(later.Cells.Cast<char>(), ch => ch != '.');

            // The second rebirth costs more than is left: the no-money panel; then on to the statistics and the shop.
            o = WrongTap(g, later);
            // The second rebirth in a round costs 400, more than the 500 - 200 = 300 gold left.
            Assert.Contains("value \"400\"", o);
            Assert.Contains("nomoney", g.Do("click rebirth\nshow"));
            // Closing the no-money panel and then the rebirth panel leads to the statistics.
            o = g.Do("click nomoney/close\nclick close\nshow");
            Assert.Contains("pnStatistic", o);
            Assert.DoesNotContain("pnRebirth", o);
            // The gold earned in this round, as the statistics panel shows it.
            int gold2 = int.Parse(Regex.Match(o, "gold \"(\\d+)\"").Groups[1].Value);
            o = g.Do("click pnStatistic/shop\nshow");
            int coin = int.Parse(Regex.Match(o, "coin \"(\\d+)\"").Groups[1].Value);
            Assert.Equal(500 - 200 + gold2, coin); // the 500 the player had, less the rebirth, plus what the round earned, paid once

            // Back to the menu, and a round started there offers the first price again.
            g.Do("click Panel 1/close\nclick pnStatistic/quit");
            g.Start();
            // A new round from the menu prices its first rebirth at 200 again.
            Assert.Contains("value \"200\"", WrongTap(g, ScoreAbove(g, 100)));
        }
    }

    [Fact]
    public void GiveUpGoesToStatisticsAndScoreAndGoldAreKeptAcrossARestartOfTheProgram()
    {
        // Both sessions use one data directory, so the second reads what the first saved.
        string data = Harness.TempDir();
        int score, gold;
        using (var g = new Game(data))
        {
            g.Start();
            score = ScoreAbove(g, 100).Score;
            // g.Show supplies the current board after scoring, since WrongTap needs a Board.
            string o = WrongTap(g, g.Show());
            // Give up skips the rebirth offer and goes to statistics, where the high score is this
            // round's score.
            o = g.Do("click give_up\nshow");
            Assert.Contains("pnStatistic", o);
            Assert.Contains("high_score \"" + score + "\"", o);
            gold = int.Parse(Regex.Match(o, "gold \"(\\d+)\"").Groups[1].Value);
            // Ends the first program before the second starts on the same data.
            g.Do("quit");
        }
        using (var g = new Game(data))
        {
            // On the menu the gold is the starting 500 plus what the first round paid.
            Assert.Contains("gold \"" + (500 + gold) + "\"", g.Do("run 10\nshow"));
            string o = WrongTap(g, g.Start());
            // A defeat with 0 points keeps the earlier high score.
            Assert.Contains("high_score \"" + score + "\"", o);
            Assert.Contains("score \"0\"", o);
        }
    }

    [Fact]
    public void PauseFreezesTheBoardWithItsSettingsAndResumePlaysOn()
    {
        using (var g = new Game())
        {
            g.Start();
            // The pause panel shows sound and music on and the tutorial unchecked, from the prefs
            // that Prepare wrote.
            Board paused = new Board(g.Do("click pause\nshow"));
            Assert.Contains("pnSetting2", paused.Text);
            Assert.Contains("sound [button_sound_on]", paused.Text);
            Assert.Contains("music [button_music_on]", paused.Text);
            Assert.Contains("tutorial (unchecked)", paused.Text);
            // A tap on another colour would end a running round; while paused, it and 3 s of time
            // must change nothing.
            var cell = paused.Other();
            Board still = new Board(g.Do((cell != null ? Tap(cell.Value) + "\n" : "") + "run 3\nshow"));
            // The two grids are compared cell by cell.
            Assert.Equal(paused.Cells, still.Cells);
            Assert.DoesNotContain("pnStatistic", still.Text);

            Board sound = new Board(g.Do("click sound\nclick music\nshow"));
            Assert.Contains("sound [button_sound_off]", sound.Text);
            Assert.Contains("music [button_music_off]", sound.Text);
            // Each toggle is saved to prefs at once, with "0" for off.
            Assert.Equal("0", Harness.Pref(g.Data, "SoundState"));
            Assert.Equal("0", Harness.Pref(g.Data, "MusicState"));
            Board resumed = new Board(g.Do("click resume\nrun 3\nshow"));
            Assert.DoesNotContain("pnSetting2", resumed.Text);
            // After resuming, 3 s of play moves blocks, so the grid must differ.
            Assert.NotEqual(still.Cells, resumed.Cells);
        }
    }

    [Fact]
    public void AppPauseAndHomeShowThePausePanel()
    {
        using (var g = new Game())
        {
            g.Start();
            // Here pause and resume are app lifecycle commands, not button clicks; coming back to
            // the app shows the pause panel.
            Assert.Contains("pnSetting2", g.Do("pause\nresume\nshow"));
            // A click on the panel itself closes it.
            Assert.DoesNotContain("pnSetting2", g.Do("click pnSetting2\nshow"));
            Assert.Contains("pnSetting2", g.Do("key Home\nshow"));
        }
    }

    [Fact]
    public void RestartAndQuitDuringPlayAskFirst()
    {
        using (var g = new Game())
        {
            g.Start();
            // Restart from the pause panel asks for confirmation first.
            Assert.Contains("pnRestartConfirm", g.Do("click pause\nclick restart\nshow"));
            // Cancel closes only the confirm panel.
            string o = g.Do("click pnRestartConfirm/cancel\nshow");
            Assert.DoesNotContain("pnRestartConfirm", o);
            // Restart is clicked again, and ok goes to the loading scene.
            Assert.Contains("scene MyLoadingScene", g.Do("click restart\nclick pnRestartConfirm/ok\nshow"));
            // After 10 s a wish line is back, so the new round is running.
            Assert.Contains("wish", g.Do("run 10\nshow"));
            Assert.Contains("pnQuitConfirm", g.Do("click pause\nclick quit\nshow"));
            // The quit confirm leads to the start scene after 4 s.
            Assert.Contains("scene Start", g.Do("click pnQuitConfirm/ok\nrun 4\nshow"));
        }
    }

    [Fact]
    public void EscapeOpensQuitBattleOverAFrozenGameAndCloseGoesBackToPlay()
    {
        using (var g = new Game())
        {
            g.Start();
            // Escape opens the quit-battle panel, and the board must stay frozen under it for 2 s.
            Board frozen = new Board(g.Do("key Escape\nshow"));
            Assert.Contains("pnQuitBattle", frozen.Text);
            Board still = new Board(g.Do("run 2\nshow"));
            Assert.Equal(frozen.Cells, still.Cells);
            Board back = new Board(g.Do("click close\nrun 3\nshow"));
            Assert.DoesNotContain("pnQuitBattle", back.Text);
            // Close resumes play, so 3 s later the grid has changed.
            Assert.NotEqual(still.Cells, back.Cells);
            // From a new Escape, quit_battle ends at the start scene after 4 s.
            Assert.Contains("scene Start", g.Do("key Escape\nclick quit_battle\nrun 4\nshow"));
        }
    }

    [Fact]
    public void TapOffTheBoardIsRefused()
    {
        using (var g = new Game())
        {
            g.Start();
            // Row 12 is one past the last row, and the session answers with an error line instead
            // of tapping.
            Assert.Contains("error: no board cell 12 0", g.Do("tap 12 0"));
        }
    }
}
