// One test a job (the list in DESIGN.md), through the scene as example/ builds it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeMex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the game's behaviour end to end by starting a session, feeding it scripted lines (keys,
/// clicks, swipes, waits and direct calls), then reading the screen dump, the printed log,
/// PlayerPrefs and the grid. Each test gets its own data folder, seed 7 and captured console from
/// GameTest, so saved values carry over only between Start calls inside one test. A second Start is
/// a new run over the same saved data, which is how the tests check that the name, the controller
/// choice and the sound setting persist. Land is counted by LandOf (status 100 + id) and CellsOf
/// (any status whose last two digits are the id, except -1 and 500).
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Open_shows_the_main_menu_and_the_field_with_opponents()
    {
        Start();
        string screen = Session.Show();
        Assert.Contains("screen: MainMenu", screen);
        Assert.Contains("text Highscore: Highscore 0!", screen);
        Assert.Contains("text Last score: Last score 0!", screen);
        Assert.Contains("input Name: landix.io", screen);
        Assert.Contains("####", screen);
        // Ids 1 to 8 are each checked, and all eight must count, so every opponent id in that
        // range starts with at least one land cell.
        Assert.Equal(8, Enumerable.Range(1, 8).Count(id => LandOf(id) > 0));
    }

    [Fact]
    public void Play_saves_the_name_makes_the_base_and_follows_it()
    {
        Start();
        PlayAs("Ann");
        int id = Values.instance.playerId;
        Assert.Equal(UIScreenType.Game, Shown);
        // LandOf counts only status 100 + id, so trail and head cells never add to these 25.
        Assert.Equal(25, LandOf(id));
        Assert.Contains("unit: Ann", Session.Show());
        Run("key W 0.9");
        Camera cam = Camera.main;
        // After 0.9 s of moving up, the camera has zoomed to an orthographic size of 5 and sits
        // over the player in x and y, to three decimals.
        Assert.Equal(5f, cam.orthographicSize, 3);
        Transform player = All<Player>()[0].transform;
        Assert.Equal(player.position.x, cam.transform.position.x, 3);
        Assert.Equal(player.position.y, cam.transform.position.y, 3);

        // This new run reads the same PlayerPrefs file, so the name typed before is back in the
        // field.
        Start();
        Assert.Contains("input Name: Ann", Session.Show());
    }

    [Fact]
    public void Keys_steer_the_player_and_a_reversal_is_refused()
    {
        Start();
        PlayAs("Ann");
        // CellOf turns the sprite's y into the row X and its x into the column Y, so moving up
        // raises X and moving right raises Y. With a grid size of 0.5, a position of (1.2, 3.4)
        // gives row 6, column 2.
        GridPosition start = CellOf(ThePlayer);
        Run("key W 0.5");
        GridPosition up = CellOf(ThePlayer);
        Assert.True(up.X > start.X);
        // S straight after W is a reversal, so the player keeps going up and X must still grow
        // rather than fall back.
        Run("key S 0.5");
        GridPosition still = CellOf(ThePlayer);
        Assert.True(still.X > up.X);
        Run("key D 0.5");
        Assert.True(CellOf(ThePlayer).Y > still.Y);
    }

    [Fact]
    public void DPad_and_diagonal_buttons_steer_the_player_when_chosen()
    {
        Start();
        // The controller is chosen in Settings before the game starts, so Play begins with the
        // d-pad shown and both the dimidiated pad and swipes off.
        Run("call UIScreenController.OpenSettings", "click DPad", "call UIScreenController.OpenMainMenu");
        PlayAs("Ann");
        GameScreen game = All<GameScreen>()[0];
        Assert.True(game.dpadController.activeSelf);
        Assert.False(game.dimidiatedController.activeSelf);
        Assert.False(game.swipeManager.enabled);
        Run("click Diagonal");
        // A click on a button that is not shown is refused and logged, so the diagonal buttons do
        // nothing while the d-pad is in use.
        Assert.Contains("refused: Diagonal is not shown", log.ToString());
        GridPosition start = CellOf(ThePlayer);
        Run("click Up", "wait 0.5");
        GridPosition up = CellOf(ThePlayer);
        Assert.True(up.X > start.X);
        Run("click Right", "wait 0.5");
        GridPosition right = CellOf(ThePlayer);
        Assert.True(right.Y > up.Y);

        // Choosing Dimidiated mid-game and resuming swaps the pads on the same GameScreen without
        // a new game. Diagonal then raises X and ReverseDiagonal lowers Y.
        Run("call UIScreenController.OpenSettings", "click Dimidiated", "call UIScreenController.MakeResume");
        Assert.True(game.dimidiatedController.activeSelf);
        Assert.False(game.dpadController.activeSelf);
        Run("click Diagonal", "wait 0.5");
        GridPosition diagonal = CellOf(ThePlayer);
        Assert.True(diagonal.X > right.X);
        Run("click ReverseDiagonal", "wait 0.5");
        Assert.True(CellOf(ThePlayer).Y < diagonal.Y);
    }

    [Fact]
    public void Swipes_steer_the_player()
    {
        Start();
        PlayAs("Ann");
        GridPosition start = CellOf(ThePlayer);
        Run("swipe up", "wait 0.5");
        GridPosition up = CellOf(ThePlayer);
        Assert.True(up.X > start.X);
        Run("swipe right", "wait 0.5");
        Assert.True(CellOf(ThePlayer).Y > up.Y);

        // Chosen during a game that began with the d-pad.
        Start();
        Run("call UIScreenController.OpenSettings", "click DPad", "call UIScreenController.OpenMainMenu");
        PlayAs("Ann");
        // Swipe chosen mid-game, after a start with the d-pad, must take effect at once on resume.
        Run("call UIScreenController.OpenSettings", "click Swipe", "call UIScreenController.MakeResume");
        start = CellOf(ThePlayer);
        Run("swipe right", "wait 0.5");
        Assert.True(CellOf(ThePlayer).Y > start.Y);
    }

    [Fact]
    public void A_closed_loop_claims_land_and_scores()
    {
        Start();
        PlayAs("Ann");
        int id = Values.instance.playerId;
        // This path goes up, across and back down. Afterwards more than 100 land cells are
        // expected, against the 25 of the base.
        Run("wait 0.2", "key W 4", "key D 1", "key S 4");
        int land = LandOf(id);
        Assert.True(land > 100);
        ScoreUIController score = All<ScoreUIController>()[0];
        Assert.Equal(land.ToString(), score.capturedBlocksText.text);
        List<int> shown = score.ranks.Select(r => int.Parse(r.scoreText.text)).ToList();
        Assert.Equal(shown.OrderByDescending(s => s), shown);
        // The shown rank is one plus the number of scores above the player's land: with two such
        // scores it reads "3", and ties do not push the player down.
        Assert.Equal((GridManager.instance.GetScores().Count(s => s.score > land) + 1).ToString(), score.playerRank.text);
        // The folder starts empty, so this first claim sets both the last score and the high score
        // to the land count.
        Assert.Equal(land, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(land, PlayerPrefs.GetInt("HighScore"));
        Run("key D 1");
        Assert.Equal(6f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void Dying_on_the_border_clears_the_land_and_goes_back_to_the_menu()
    {
        Start();
        PlayAs("Ann");
        int id = Values.instance.playerId;
        // Forty direction clicks, cycling 0 to 3 with 0.4 s after each, take 16 s of game time,
        // and the id must still be the player's when they end.
        for (int i = 0; i < 10; i++)
            for (int direction = 0; direction < 4; direction++)
                Run("call UIEventManager.ClickDirectionButton " + direction, "wait 0.4");
        Assert.Equal(id, Values.instance.playerId);
        Run("wait 2");
        // A playerId of -1 means no living player. CellsOf then finds no land, trail or head left
        // under the old id.
        Assert.Equal(-1, Values.instance.playerId);
        Assert.Equal(0, CellsOf(id));
        Run("wait 1");
        Assert.Equal(UIScreenType.MainMenu, Shown);
        Assert.Equal(10f, Camera.main.orthographicSize, 3);
        Assert.Contains("AdManager: an interstitial would show", log.ToString());

        PlayAs("Ann");
        // A second death, this time by pause and resume, must still leave exactly one log line
        // that mentions an interstitial, so this death shows none.
        Run("pause", "resume", "wait 1.1");
        Assert.Equal(UIScreenType.MainMenu, Shown);
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("interstitial"));
    }

    [Fact]
    public void Opponents_move_claim_die_and_come_back()
    {
        Start();
        Run("wait 1");
        int[] land = Enumerable.Range(1, 8).Select(LandOf).ToArray();
        AI[] opponents = All<AI>();
        GridPosition[] cells = opponents.Select(CellOf).ToArray();
        // Adding id 1 to DeathList kills opponent 1 within 0.05 s and leaves 7 AI objects. It is
        // still absent at 2.95 s and has land again by 7.15 s.
        GridManager.instance.DeathList.Add(1);
        Run("wait 0.05");
        Assert.Equal(0, CellsOf(1));
        Assert.Equal(7, All<AI>().Length);
        Run("wait 2.9");
        Assert.Equal(0, CellsOf(1));
        Run("wait 4.2");
        Assert.True(LandOf(1) > 0);
        // Index 0 is left out and entries equal to null are skipped. At least one of the others
        // must be on a different cell than after the first second.
        Assert.Contains(Enumerable.Range(1, opponents.Length - 1), i => opponents[i] != null && !CellOf(opponents[i]).Equals(cells[i]));
        // land keeps id - 1 at each index, so ids 2 to 8 are compared with land[1] to land[7], and
        // one opponent's growth is enough.
        Assert.Contains(Enumerable.Range(2, 7), id => LandOf(id) > land[id - 1]);
    }

    [Fact]
    public void Debug_opponents_are_AIOV2_and_claim_land()
    {
        // With debug on, all 8 opponents are AIOV2 and none are AI. Their "dir : " lines reach the
        // log, and they still claim land within 6 s.
        Start(debug: true);
        Run("wait 1");
        int[] land = Enumerable.Range(1, 8).Select(LandOf).ToArray();
        Run("wait 6");
        Assert.Equal(8, All<AIOV2>().Length);
        Assert.Empty(All<AI>());
        Assert.Contains("dir : ", log.ToString());
        Assert.Contains(Enumerable.Range(1, 8), id => LandOf(id) > land[id - 1]);
    }

    [Fact]
    public void A_full_map_loads_a_new_game_with_a_new_player_base()
    {
        Start();
        // Each cell at 500 becomes 101, the land of unit 1, so no cell keeps status 500 and the
        // map counts as full.
        foreach (GridCell cell in Cells.SelectMany(r => r))
            if (cell.CellStatus == 500) cell.CellStatus = 101;
        Run("type Ann", "click Play", "wait 0.1");
        Assert.Equal(UIScreenType.Loading, Shown);
        Assert.Contains("text Loading: Locating your base...", Session.Show());
        // Within 2 s the loading text moves from locating a base to joining a new lobby. The
        // rebuilt grid has more than 1000 cells back at 500, and a 25-cell base is made by 3.1 s.
        Run("wait 2");
        Assert.Contains("text Loading: Map is full. Joining new lobby..", Session.Show());
        Assert.True(Cells.SelectMany(r => r).Count(c => c.CellStatus == 500) > 1000);
        Run("wait 1");
        Assert.Equal(UIScreenType.Game, Shown);
        Assert.Equal(25, LandOf(Values.instance.playerId));
    }

    [Fact]
    public void The_controller_choice_is_kept_across_a_scene_load()
    {
        Start();
        // The choice is saved as the string "Dimidiated" under ControllerType. Reload rebuilds the
        // scene at the next frame, hence the wait of 0.1 s, and the rebuilt Settings screen shows
        // that toggle on and Swipe off.
        Run("call UIScreenController.OpenSettings", "click Dimidiated");
        Assert.Equal("Dimidiated", PlayerPrefs.GetString("ControllerType"));
        Run("call UIEventManager.Reload", "wait 0.1", "call UIScreenController.OpenSettings");
        string screen = Session.Show();
        Assert.Contains("toggle on: Dimidiated", screen);
        Assert.DoesNotContain("toggle on: Swipe", screen);
        Assert.Equal(ControllerType.Dimidiated, Values.instance.ControllerType);
    }

    [Fact]
    public void The_shop_opens_at_the_start_and_a_slow_scroll_snaps_to_an_item()
    {
        Start();
        ScrollRect list = All<ScrollRect>()[0];
        // Each frame, ScrollRect multiplies its velocity by 0.135 to the power of deltaTime, about
        // 0.967 at 1/60 s, and stops it below 1. The 3 s wait lets the list settle.
        Run("call UIScreenController.OpenEntities", "scroll -1500", "wait 3");
        RectTransform content = list.content;
        float padding = content.GetComponent<GridLayoutGroup>().padding.left / 1.25f;
        // Each child except the last gives an item position: its local x plus the scaled padding,
        // divided by the content width. The list must rest within 1e-4 of one of these and not at
        // 0.
        float[] items = Enumerable.Range(0, content.childCount - 1)
            .Select(i => (content.GetChild(i).localPosition.x + padding) / content.sizeDelta.x).ToArray();
        Assert.Contains(items, p => System.Math.Abs(p - list.horizontalNormalizedPosition) < 1e-4);
        Assert.NotEqual(0, list.horizontalNormalizedPosition, 3);

        // Leaving the shop and opening it again brings the list back to 0.
        Run("call UIScreenController.OpenMainMenu", "call UIScreenController.OpenEntities", "wait 0.5");
        Assert.Equal(UIScreenType.Shop, Shown);
        Assert.Equal(0, list.horizontalNormalizedPosition, 3);
    }

    [Fact]
    public void Screens_show_and_hide_and_events_reach_the_screen_controller()
    {
        Start();
        UIScreen menu = All<UIScreen>().Single(s => s.type == UIScreenType.MainMenu);
        Run("call UIScreenController.OpenSettings");
        Assert.Equal(UIScreenType.Settings, Shown);
        Assert.Equal("Hide", menu.screenAnim.state);
        // The two arrays pair by index: each EventManager raiser must leave the screen beside it
        // shown, so ResumeGame after OpenEntities shows Game again.
        string[] raisers = { "StartGame", "BackToMenu", "GameOver", "BuyItem", "OpenEntities", "ResumeGame" };
        UIScreenType[] screens = { UIScreenType.Game, UIScreenType.MainMenu, UIScreenType.GameOver, UIScreenType.Item, UIScreenType.Shop, UIScreenType.Game };
        for (int i = 0; i < raisers.Length; i++)
        {
            Run("call EventManager." + raisers[i]);
            Assert.Equal(screens[i], Shown);
        }
        Assert.Equal("Show", All<UIScreen>().Single(s => s.type == UIScreenType.Game).screenAnim.state);

        Values before = Values.instance;
        // RestartGame reloads the scene. After the next frame the old Values compares equal to
        // null, a new instance exists and the menu is shown.
        Run("call EventManager.RestartGame", "wait 0.1");
        Assert.True(before == null);
        Assert.NotNull(Values.instance);
        Assert.Equal(UIScreenType.MainMenu, Shown);
    }

    [Fact]
    public void Sounds_play_for_each_event_until_sound_is_turned_off()
    {
        Start();
        Run("call EventManager.AddCoin 1", "call EventManager.TakeRawardedCoin 1", "call EventManager.AddScore 1", "call EventManager.GameOver");
        string played = log.ToString();
        foreach (string clip in new[] { "Coin", "EarnCoin", "Score", "GameOver" })
            Assert.Contains("AudioSource: plays " + clip, played);
        // SoundToggle turns sound off. before marks the log length so that only later output is
        // searched, and the setting must hold even after a new Start on the same data.
        Run("call UIScreenController.SoundToggle");
        int before = log.ToString().Length;
        Run("call EventManager.AddCoin 1");
        Assert.DoesNotContain("AudioSource", log.ToString().Substring(before));
        Start();
        Run("call EventManager.AddScore 1");
        Assert.DoesNotContain("AudioSource", log.ToString().Substring(before));
    }

    [Fact]
    public void Share_sends_the_screenshot_and_texts_and_opens_the_pages()
    {
        Start();
        PlayerPrefs.SetInt("LastScore", 37);
        PlayerPrefs.SetInt("HighScore", 52);
        // CaptureScreenshot queues its file write on Engine.afterFrame, so the file exists only
        // after the wait of 0.1 s. The scores 37 and 52, set beforehand, appear in the shared
        // texts.
        Run("call EventManager.GameOver", "call UIScreenController.ShareScreenshot", "wait 0.1");
        string shot = Path.Combine(Application.persistentDataPath, "screenshot.png");
        Assert.True(File.Exists(shot));
        string shared = log.ToString();
        Assert.Contains("EXTRA_STREAM, android.net.Uri.parse(file://" + shot + ")", shared);
        Assert.Contains("Hey! I scored 37 in #Grid Claim!", shared);
        Run("call UIScreenController.ShareGame", "call UIScreenController.ShareLastScore", "call UIScreenController.ShareHighscore");
        Run("call UIScreenController.OpenStorePage", "call UIScreenController.OpenFacebookPage", "call UIScreenController.OpenTwitterPage");
        shared = log.ToString();
        Assert.Contains("Share sheet: startActivity", shared);
        Assert.Contains("Check out this game I have just found!", shared);
        Assert.Contains("Hey! I scored 37 in #tellatix", shared);
        Assert.Contains("Hey! I scored 52 in #tellatix", shared);
        Assert.Contains("Application: open http://play.google.com/store/apps/details?id=com.example.gridclaim", shared);
        Assert.Contains("Application: open https://www.facebook.com/tellatix/", shared);
        Assert.Contains("Application: open https://twitter.com/", shared);
    }

    [Fact]
    public void Leaderboard_signs_in_reports_the_highscore_and_shows_the_boards()
    {
        Start();
        PlayerPrefs.SetInt("HighScore", 52);
        Run("call UIScreenController.ShowLeaderboard");
        string said = log.ToString();
        Assert.Contains("Social: signed in", said);
        Assert.Contains("Social: score 52 reported to YOUR_LEADERBOARD_ID", said);
        Assert.Contains("Social: leaderboard shown", said);
        // Setting LastScore on ScoreManager reports the score by itself, with no leaderboard call.
        ScoreManager.instance.LastScore = 60;
        Assert.Contains("Social: score 60 reported", log.ToString());
        Run("call UIScreenController.ShowAchievements");
        Assert.Contains("Social: achievements shown", log.ToString());
    }

    [Fact]
    public void The_FPS_label_shows_the_frame_time()
    {
        Start();
        // Time.deltaTime is fixed at 1/60 s, so after 2 s the label reads 16.7 ms and 60 fps.
        Run("wait 2");
        Assert.Contains("fps: 16.7 ms (60 fps)", Session.Show());
    }

    [Fact]
    public void Coming_back_from_the_background_kills_the_player_and_counts_a_session()
    {
        Start();
        // The first Start counts session 1. A 0.5 s pause leaves the player alive, while resuming
        // kills it within 0.05 s and counts session 2.
        Assert.Equal(1, PlayerPrefs.GetInt("SessionCount"));
        PlayAs("Ann");
        int id = Values.instance.playerId;
        Run("pause", "wait 0.5");
        Assert.Equal(id, Values.instance.playerId);
        Run("resume", "wait 0.05");
        Assert.Equal(0, CellsOf(id));
        Assert.Equal(2, PlayerPrefs.GetInt("SessionCount"));
        Run("wait 1");
        Assert.Equal(UIScreenType.MainMenu, Shown);
    }
}
