/*
 * Plays the tower game from start to end through the Play harness, one Fact per feature. Each test
 * builds a fresh Play, sometimes seeded with starting coins and a best score and floor. It drives
 * the game with Begin, DropAt and Do commands, then checks scene objects, window names, save files
 * and counted log lines. The helpers imported with using static (Find, Window, Top, Below,
 * Segments, Width, Text, Get, Children) read the live scene, so each assertion sees the state left
 * by the last command. Many expected numbers tie together across tests: a drop 1.5 off a 4-wide
 * floor keeps 2.5, and a fresh continue floor is 4 wide.
 */
using System;
using System.IO;
using System.Linq;
using H.Common;
using H.Games.Tower;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tower.Tests.Play;

namespace Tower.Tests
{
    /// <summary>One test a job of the game, played from the start as a player plays it.</summary>
    public class JobTests
    {
        /// <summary>Loses the run, then the power-up's button plays the locked sound and takes no coins.</summary>
        static void LoseThenRefused(Play play, string command)
        {
            // Offsets 1.5 and then 2.7 end the run, the same pair that opens the continue window
            // in the drop test.
            play.DropAt(1.5f);
            play.DropAt(2.7f);
            // The balance is read after the loss, so coins the lost run paid out are already in it
            // and the refused command must leave it exactly unchanged.
            long coins = HCommon.Shop.GetSoftCurrency();
            play.Do(command);
            Assert.Equal(1, play.Count("[audio] Locked"));
            Assert.Equal(coins, HCommon.Shop.GetSoftCurrency());
        }

        [Fact]
        public void Start_opens_the_window_with_a_moving_floor_the_hint_the_best_score_and_priced_starters()
        {
            // The seeded best score of 7 is what the start window must show, and 50 coins is
            // enough for every starter.
            using var play = new Play(coins: 50, best: 7, bestFloor: 9);
            Assert.Null(Find("MainLoader"));
            Assert.Equal("Start", Window);
            // The starter panel must sit directly under the current window's transform, not merely
            // exist somewhere in the scene.
            Assert.Same(HCommon.Windows.Current.transform, Find("StarterPanel").transform.parent);
            // Reading x before and after half a second of waiting proves the top floor already
            // moves while the start window is open.
            float x = Top.transform.position.x;
            play.Do("wait 0.5");
            Assert.NotEqual(x, Top.transform.position.x);
            // The expected hint opacity falls linearly with the moving floor's distance from the
            // centre: 1 at x = 0, 0.5 at x = ±2.25 and 0 at |x| = 4.5, within 0.02.
            float hint = (4.5f - Math.Abs(Top.transform.position.x)) / 4.5f;
            Assert.InRange(Find("TutorialImages").GetComponent<CanvasGroup>().alpha, hint - 0.02f, hint + 0.02f);
            Assert.Equal("7", Text("BestScore"));
            // These are the starter prices in the order headstart, coin doubler, life insurance,
            // and the purchase tests below take the same 10, 10 and 8.
            Assert.Equal(new[] { "10", "10", "8" }, new[] { "HeadstartPrice", "CoinDoublerPrice", "LifeInsurancePrice" }.Select(Text));
        }

        [Fact]
        public void Drop_snaps_within_the_margin_keeps_the_overlap_otherwise_and_loses_on_too_little()
        {
            using var play = new Play();
            // A first drop 0.1 off centre falls inside the snap margin. So the floor below must
            // land at x = 0 to three decimals, with the perfect sound and one of three praise
            // words.
            play.Begin(0.1f);
            Assert.Equal(0f, Below.transform.position.x, 3);
            Assert.Equal(1, play.Count("[audio] perfectSegment"));
            Assert.Contains(UnityEngine.Object.FindObjectOfType<TemporaryScoreTextView>().GetComponentInChildren<Text>().text, new[] { "PERFECT!", "IDEAL!", "EXCELLENT!" });
            Assert.True(Below.GetComponentInChildren<ParticleSystem>().isPlaying);

            play.DropAt(1.5f);
            // Worked case: a 4-wide floor dropped 1.5 off keeps 4 - 1.5 = 2.5, centred halfway at
            // 0.75 on whichever side it landed, hence the Math.Abs.
            Assert.Equal(2.5f, Width(Below), 1);
            Assert.Equal(0.75f, Math.Abs(Below.transform.position.x), 1);
            Assert.Equal(1, play.Count("[audio] brokenSegment"));
            Assert.Equal(4, Segments.Count);
            // Each floor is one unit high, so the new moving floor must start exactly 1 above the
            // one just placed.
            Assert.Equal(Below.transform.position.y + 1, Top.transform.position.y);

            // An offset of 2.7 against the 2.5-wide floor is expected to lose the run, open the
            // continue window and play the game-over sound once.
            play.DropAt(2.7f);
            Assert.Equal("InGameContinue", Window);
            Assert.Equal(1, play.Count("[audio] gameOver"));
        }

        [Fact]
        public void Score_counts_floors_and_a_loss_saves_the_best_with_markers_at_the_next_start()
        {
            using var play = new Play();
            // Both drops are 0.5 off, outside the snap margin but kept. The score must read 2 both
            // in the scene text and in the HCommon gameplay interface.
            play.Begin(0.5f);
            play.DropAt(0.5f);
            Assert.Equal("2", Text("Score"));
            Assert.Equal("2", HCommon.GameplayInterface.Score.text);
            // A 3.2 offset loses the run, and the saves must hold best score 2 and best floor 4 at
            // once, before any reopen.
            play.DropAt(3.2f);
            Assert.Equal(2, Get<PlayerSaveController>().GetBestScore());
            Assert.Equal(4, Get<PlayerSaveController>().GetBestFloor());

            // Reopen starts the game again in the same Play. So the best score and the two cloned
            // best-floor markers at x = ±4.5, height 3, must come from what the loss saved.
            play.Reopen();
            Assert.Equal("2", Text("BestScore"));
            Assert.Equal(new Vector3(4.5f, 3f), Find("BestFloorRight(Clone)").transform.position);
            Assert.Equal(new Vector3(-4.5f, 3f), Find("BestFloorLeft(Clone)").transform.position);
        }
    
        [Fact]
        public void Flags_are_planted_every_interval_shown_on_the_panel_and_a_combo_widens_the_top()
        {
            using var play = new Play();
            // Begin(1f) leaves a 3-wide floor (4 - 1), which every following centred drop keeps
            // until the combo widens it.
            play.Begin(1f);
            for (int i = 0; i < 4; i++) play.DropAt(0f);
            // The flag type is told by the name of each flag's parent: after four centred drops,
            // Below's subtree must hold exactly two under normal-flag parents.
            Assert.Equal(new[] { "NormalFlag(Clone)", "NormalFlag(Clone)" }, Below.GetComponentsInChildren<SegmentFlag>().Select(f => f.transform.parent.name));
            for (int i = 0; i < 5; i++) play.DropAt(0f);
            Assert.Equal(2, Below.GetComponentsInChildren<SegmentFlag>().Count(f => f.transform.parent.name == "PerfectFlag(Clone)"));
            play.Do("wait 0.6");
            // 0.6 s after the last drop the flag panel must be fully shown, with alpha 1 to two
            // decimals.
            Assert.Equal(1f, Find("FlagPanel").GetComponent<CanvasGroup>().alpha, 2);
            for (int i = 0; i < 5; i++) play.DropAt(0f);
            Assert.Equal(2, Below.GetComponentsInChildren<SegmentFlag>().Count(f => f.transform.parent.name == "ComboFlag(Clone)"));
            // Combo widening: the floor that was 3 wide since Begin(1f) must have grown to 3.8.
            Assert.Equal(3.8f, Width(Below), 2);
            // Begin plus 4 + 5 + 5 drops make 15 placements, and each must be counted under
            // exactly one of the two sounds.
            Assert.Equal(15, play.Count("[audio] segment") + play.Count("[audio] brokenSegment"));
        }

        [Fact]
        public void Move_combo_starts_after_perfect_drops_and_an_imperfect_drop_ends_it_with_its_event()
        {
            using var play = new Play();
            play.Begin(0f);
            // One perfect drop after the perfect Begin(0f) is not enough. The combo turns on only
            // with the second, at modifier 2.
            play.DropAt(0f);
            Assert.False(Get<MoveComboModel>().currentMoveComboStatus.comboActive);
            play.DropAt(0f);
            MoveComboStatus status = Get<MoveComboModel>().currentMoveComboStatus;
            Assert.True(status.comboActive);
            Assert.Equal(2, status.comboModifier);
            Assert.Equal("COMBO X2", Text("ComboText"));
            play.DropAt(1f);
            // status was read before the imperfect drop, yet it must now read false. So the test
            // relies on the model updating that same status object rather than handing out a copy.
            Assert.False(status.comboActive);
            // The ended combo's analytics line is matched by its prefix up to the modifier value
            // 2.
            Assert.Equal(1, play.Count("[HBI] combo {value=2"));
        }

        [Fact]
        public void Speed_rises_with_the_segment_count_and_the_opening_floors_come_from_the_scripted_sides()
        {
            using var play = new Play();
            // The starting side is read before Begin, so the expected sides below are relative to
            // it: opposite, opposite, same, opposite.
            bool right = Top.transform.position.x > 0;
            play.Begin(0.5f);
            var sides = new System.Collections.Generic.List<bool>();
            var speeds = new System.Collections.Generic.List<float>();
            for (int i = 0; i < 4; i++)
            {
                sides.Add(Top.transform.position.x > 0);
                speeds.Add(Top.moveSpeed);
                play.DropAt(0.5f);
            }
            Assert.Equal(new[] { !right, !right, right, !right }, sides);
            // Speed stays 3 for the first three moving floors and reaches 3.2 on the fourth as the
            // segment count grows.
            Assert.Equal(new[] { 3f, 3f, 3f, 3.2f }, speeds);
        }

        [Fact]
        public void Coins_come_from_points_and_from_the_floors_of_a_lost_run()
        {
            using var play = new Play();
            play.Begin(1f);
            // Worked totals from zero coins: Begin(1f) earns 1, a centred drop brings it to 3, and
            // the lost run at 3.3 adds 2 more for 5.
            Assert.Equal(1, HCommon.Shop.GetSoftCurrency());
            play.DropAt(0f);
            Assert.Equal(3, HCommon.Shop.GetSoftCurrency());
            play.DropAt(3.3f);
            Assert.Equal(5, HCommon.Shop.GetSoftCurrency());
        }

        [Fact]
        public void Prices_rise_with_each_purchase()
        {
            using var play = new Play(coins: 100, best: 1);
            play.Do("life");
            // Life insurance costs 8, then 14, then 20, and the balance 100 - 8 - 14 = 78 confirms
            // that both charges were taken.
            Assert.Equal("14", Text("LifeInsurancePrice"));
            play.Do("life");
            Assert.Equal("20", Text("LifeInsurancePrice"));
            Assert.Equal(100 - 8 - 14, HCommon.Shop.GetSoftCurrency());
        }

        [Fact]
        public void Undo_pays_throws_off_the_last_floor_and_drops_the_moving_one_into_its_place()
        {
            using var play = new Play(coins: 50);
            play.Begin(0f);
            play.DropAt(0f);
            play.DropAt(0.5f);
            // thrown is the last placed floor, which undo must remove, and moving is the floor
            // still in play, which must become the top again.
            SegmentMover thrown = Below, moving = Top;
            float cameraTarget = Camera.main.transform.position.y;
            play.Do("undo");
            Assert.Equal(4, Segments.Count);
            Assert.Same(moving, Top);
            Assert.Equal(2, Get<ProgressionController>().GetCurrentPoints());
            // The three placements earned 5 coins on top of 50 and undo costs 4, leaving 51. The
            // price shown for the next undo is then 8.
            Assert.Equal(55 - 4, HCommon.Shop.GetSoftCurrency());
            Assert.Equal("8", Text("UndoPrice"));
            // Input stays blocked while the thrown floor is animated away. Half a second later it
            // must be destroyed, which the overloaded == shows by comparing equal to null.
            Assert.True(Get<PlayerInputController>().blocked);
            play.Do("wait 0.5");
            Assert.True(thrown == null);
            Assert.False(Get<PlayerInputController>().blocked);
            // The moving floor drops into the freed place, one unit above the new Below and
            // exactly as wide.
            Assert.Equal(Below.transform.position.y + 1, Top.transform.position.y, 2);
            Assert.Equal(Width(Below), Width(Top), 2);
            Assert.Equal(1, play.Count("[audio] undo"));

            LoseThenRefused(play, "undo");
        }

        [Fact]
        public void Slow_pays_and_slows_time_near_the_stack_for_its_real_seconds()
        {
            using var play = new Play(coins: 50);
            play.Begin(0f);
            play.Do("slow");
            // 50 coins plus 2 from the perfect Begin(0f), minus the slow-down price of 4.
            Assert.Equal(52 - 4, HCommon.Shop.GetSoftCurrency());
            Image shade = Find("Shade").GetComponent<Image>();
            Assert.Equal(0.5f, shade.color.a);
            float slowest = 1f;
            // EngineHost.Step is called one frame at a time to catch the lowest time scale, which
            // must bottom out at 0.3. Meanwhile the shade's fill drains to between 0.1 and 0.3.
            for (int frame = 0; frame < 240; frame++)
            {
                EngineHost.Step();
                slowest = Math.Min(slowest, Time.timeScale);
            }
            Assert.Equal(0.3f, slowest, 2);
            Assert.InRange(shade.fillAmount, 0.1f, 0.3f);
            // After 1.2 s more the shade must be fully transparent, and after 3 s more the time
            // scale must be back at 1.
            play.Do("wait 1.2");
            Assert.Equal(0f, shade.color.a);
            play.Do("wait 3");
            Assert.Equal(1f, Time.timeScale);

            LoseThenRefused(play, "slow");
        }

        [Fact]
        public void Headstart_drops_the_floors_itself_until_its_plays_run_out()
        {
            using var play = new Play(coins: 50, best: 1);
            // Waits 1.1 s at the start window before buying, then headstart takes 10 of the 50
            // coins.
            play.Do("wait 1.1");
            play.Do("headstart");
            Assert.Equal(40, HCommon.Shop.GetSoftCurrency());
            // The tap starts the run, and player input must stay disabled while headstart plays.
            play.Do("tap");
            Assert.False(Get<PlayerInputController>().isEnabled);
            play.Do("wait 6");
            Assert.Equal(13, Segments.Count);
            // Headstart places the floors itself, so every segment after the first sits at x = 0.
            // After 6 s there are 13 segments, headstart is off and input is back.
            Assert.All(Segments.Skip(1), floor => Assert.Equal(0f, floor.transform.position.x, 3));
            Assert.False(Get<HeadstartPowerUp>().on);
            Assert.True(Get<PlayerInputController>().isEnabled);
        }

        [Fact]
        public void Coin_doubler_doubles_the_coins_of_the_run()
        {
            using var play = new Play(coins: 50, best: 1);
            play.Do("doubler");
            Assert.Equal(40, HCommon.Shop.GetSoftCurrency());
            // Only one doubler per run: after buying, its button must no longer be interactable.
            Assert.False(Find("CoinDoubler").GetComponent<Button>().interactable);
            play.Begin(1f);
            // Begin(1f) earns 1 coin in the coin test, and with the doubler the same drop lifts 40
            // to 42.
            Assert.Equal(42, HCommon.Shop.GetSoftCurrency());
        }

        [Fact]
        public void Life_insurance_spends_a_life_on_a_miss_and_slides_the_floor_back_onto_the_stack()
        {
            using var play = new Play(coins: 100, best: 1);
            // Four presses with 100 coins: three are charged 8, 14 and 20, leaving 58. The fourth
            // takes nothing and leaves the count at 3 with the button disabled.
            for (int i = 0; i < 4; i++) play.Do("life");
            Assert.Equal(3, Get<LifeInsurancePowerUp>().count);
            Assert.False(Find("LifeInsurance").GetComponent<Button>().interactable);
            Assert.Equal(100 - 8 - 14 - 20, HCommon.Shop.GetSoftCurrency());
            play.Begin(1.5f);
            play.DropAt(1.5f);
            SegmentMover missed = Top;
            // logged marks the log length before the missing drop, so the life-insurance sound is
            // counted only among the lines written after it.
            int logged = play.Log.Count;
            play.DropAt(1.3f);
            Assert.Equal(2, Get<LifeInsurancePowerUp>().count);
            Assert.Equal(1, play.Count("[audio] lifeInsurance", logged));
            play.Do("wait 0.5");
            // Half a second later the floor is back on the stack at the missed floor's x, the run
            // is still active and the Life2 icon has shrunk to zero width.
            Assert.Equal(missed.transform.position.x, Segments.Skip(1).First().transform.position.x, 3);
            Assert.True(Get<GameplayController>().isActive);
            Assert.Equal(0f, Find("Life2").transform.localScale.x, 2);
        }

        [Fact]
        public void Too_few_coins_play_the_locked_sound_and_open_the_shop()
        {
            using var play = new Play(best: 1);
            // With no coins, the 10 for headstart cannot be paid, so the locked sound plays once
            // and the currency shop opens instead.
            play.Do("headstart");
            Assert.Equal(1, play.Count("[audio] Locked"));
            Assert.Equal("InGameCurrencyShop", Window);
        }

        [Fact]
        public void Pause_stops_the_floor_and_shows_the_menus_and_resume_plays_on()
        {
            using var play = new Play(coins: 50);
            play.Begin(0f);
            play.Do("slow");
            // speed is read while the slow-down is active, and resuming must restore exactly this
            // value.
            float speed = Top.moveSpeed;
            play.Do("pause");
            Assert.Equal("InGamePause", Window);
            // Pause sets the moving floor's speed to 0 and turns the slow-down off, and half a
            // second later the bottom panel is at -700.
            Assert.Equal(0f, Top.moveSpeed);
            Assert.False(Get<SlowDownPowerUp>().IsActive());
            play.Do("wait 0.5");
            Assert.Equal(-700f, Find("BottomPanel").transform.localPosition.y, 0);
            play.Do("resume");
            Assert.Null(Window);
            Assert.Equal(speed, Top.moveSpeed);
            // Closing the pause window and then tapping must resume play just as resume does, with
            // speed restored and input active.
            play.Do("pause");
            play.Do("close");
            play.Do("tap");
            Assert.Equal(speed, Top.moveSpeed);
            Assert.True(Get<PlayerInputController>().isActive);
        }

        [Fact]
        public void Continue_after_a_loss_puts_a_full_floor_above_once_a_run()
        {
            using var play = new Play();
            play.Begin(1.5f);
            // A 1.5 drop followed by a 2 drop loses this run.
            play.DropAt(1.5f);
            play.DropAt(2f);
            Assert.Equal("InGameContinue", Window);
            int floors = Segments.Count;
            // Continue adds exactly one floor, of full width 4, as the new Below and makes play
            // active again.
            play.Do("continue");
            Assert.Equal(floors + 1, Segments.Count);
            Assert.Equal(4f, Width(Below), 3);
            Assert.True(Get<GameplayController>().isActive);
            // A second loss in the same run goes straight to the result window, not to the
            // continue window again.
            play.DropAt(2f);
            play.DropAt(2.5f);
            Assert.Equal("InGameResult", Window);
        }

        [Fact]
        public void Restart_reloads_the_scenes_and_keeps_the_saves()
        {
            using var play = new Play();
            play.Begin(1f);
            play.DropAt(3.3f);
            GameplayController before = Get<GameplayController>();
            long coins = HCommon.Shop.GetSoftCurrency();
            // retry after a loss reloads the scenes. 0.1 s later the old GameplayController
            // compares equal to null because it was destroyed, and the start window is back with
            // two segments. Coins and the best score survive.
            play.Do("retry");
            play.Do("wait 0.1");
            Assert.True(before == null);
            Assert.Equal("Start", Window);
            Assert.Equal(2, Segments.Count);
            Assert.Equal(coins, HCommon.Shop.GetSoftCurrency());
            Assert.Equal(1, Get<PlayerSaveController>().GetBestScore());

            play.Begin(1f);
            // restart from the pause window must lead to the same fresh start.
            play.Do("pause");
            play.Do("restart");
            play.Do("wait 0.1");
            Assert.Equal("Start", Window);
            Assert.Equal(2, Segments.Count);
        }
    
        [Fact]
        public void Saves_are_files_with_a_cloud_copy_merged_on_load_and_written_when_the_game_ends()
        {
            using var play = new Play();
            // Both copies live under the Play's Folder: the local one in
            // playerSaves/local/games/tower, and the cloud one as save.json under a cloud
            // subfolder that mirrors that path.
            string local = Path.Combine(play.Folder, "playerSaves", "local", "games", "tower");
            string cloud = Path.Combine(play.Folder, "cloud", "playerSaves", "local", "games", "tower", "save.json");
            play.Begin(1f);
            // Begin already counts the game as played once in the saved tower data.
            Assert.Equal(1, HCommon.Save.GetGameSave<TowerSaveData>().GetGamesPlayed());
            play.DropAt(3.3f);
            Assert.Equal("1", Text("BestScore"));
            // Right after the loss, the cloud copy holds the best score, the wallet file the
            // current coins and the statistics file one lost game.
            Assert.Contains("\"bestScore\":1", File.ReadAllText(cloud));
            Assert.Contains($"\"GameCurrency\":{HCommon.Shop.GetSoftCurrency()}", File.ReadAllText(Path.Combine(local, "wallet.json")));
            Assert.Contains("\"gamesLost\":1", File.ReadAllText(Path.Combine(local, "statistics.json")));

            // Overwriting the cloud copy with a better score and floor and then reopening must
            // give those values, so the cloud copy is merged when saves load.
            File.WriteAllText(cloud, "{\"bestScore\":9,\"bestFloor\":7,\"gamesPlayed\":1}");
            play.Reopen();
            Assert.Equal(9, Get<PlayerSaveController>().GetBestScore());
            Assert.Equal(7, Get<PlayerSaveController>().GetBestFloor());
            // With the local save.json deleted, quitting must write it again with the merged best
            // floor and score.
            File.Delete(Path.Combine(local, "save.json"));
            play.Do("quit");
            Assert.Contains("\"bestFloor\":7", File.ReadAllText(Path.Combine(local, "save.json")));
            Assert.Contains("\"bestScore\":9", File.ReadAllText(Path.Combine(local, "save.json")));
        }

        [Fact]
        public void Customization_lists_the_presets_a_choice_switches_the_next_floors_and_an_unlisted_id_is_not_saved()
        {
            using var play = new Play();
            play.Do("customize");
            Assert.Equal("Customization", Window);
            // The logged preset list puts brackets around the selected id, which at first is
            // preset 0.
            Assert.Equal(1, play.Count("Customization Presets: [0] 1"));
            play.Do("select Presets 1");
            Assert.Equal(1, Get<GraphicPresetsProvider>().preset.id);
            Assert.Equal("1", HCommon.Save.GetGameSave<TowerSaveData>().selectedItemId);
            // An id that is not in the list changes nothing, and the preset stays 1.
            play.Do("select Presets x");
            Assert.Equal(1, Get<GraphicPresetsProvider>().preset.id);
            play.Reopen();
            play.Do("customize");
            // After reopening, the brackets have moved to 1, so the choice was saved.
            Assert.Equal(1, play.Count("Customization Presets: 0 [1]"));
            Assert.Equal(1, Get<GraphicPresetsProvider>().preset.id);
            play.Do("close");
            play.Begin(1f);
            // Floors placed after the choice take a core colour of preset 1 and an edge sprite
            // whose name starts with edgeL1.
            Assert.Contains(Below.GetComponent<SpriteRenderer>().color, Get<GraphicPresetsProvider>().preset.coreColors);
            Assert.StartsWith("edgeL1", Children(Below).First(t => t.name == "edge0").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void Decoration_colours_runs_and_adds_edges_roofs_windows_bricks_finishers_and_supports()
        {
            // Begin(2f) leaves a floor 2 wide and a 1.3 drop narrows it further, so this narrow
            // run is expected to get no bricks at all.
            using (var narrow = new Play())
            {
                narrow.Begin(2f);
                narrow.DropAt(1.3f);
                for (int i = 0; i < 6; i++) narrow.DropAt(0f);
                Assert.Null(Find("Bricks(Clone)"));
            }
            using var play = new Play();
            play.Begin(0.4f);
            // Offsets repeat 0, 0.2, 0.2 over nine drops, so some floors end up flush with the one
            // below and others shifted.
            for (int i = 0; i < 9; i++) play.DropAt(i % 3 == 0 ? 0f : 0.2f);
            // Skips the first segment and, after reversing, the one that was last in Segments, and
            // checks the rest in reversed order.
            var floors = Segments.Skip(1).Reverse().Skip(1).ToList();
            var preset = Get<GraphicPresetsProvider>().preset;
            Assert.All(floors, f => Assert.Equal(new[] { "edge0", "edge1" }, Children(f).Where(t => t.name.StartsWith("edge")).Select(t => t.name)));
            Assert.All(floors, f => Assert.Contains(f.GetComponent<SpriteRenderer>().color, preset.coreColors));
            for (int i = 1; i < floors.Count; i++)
            {
                // A floor must have a roof exactly when its x differs from that of the previous
                // checked floor.
                bool overhang = floors[i].transform.position.x != floors[i - 1].transform.position.x;
                Assert.Equal(overhang, floors[i].GetComponentInChildren<SegmentRoof>() != null);
            }
            var finished = floors.Where(f => f.GetComponentInChildren<SegmentFinisher>().sprite == preset.finisher).ToList();
            Assert.NotEmpty(finished);
            // A floor carrying the preset's finisher sprite must differ in colour from the next
            // checked floor, so a finisher closes a run of one colour. The last floor has no next
            // one and is left out.
            Assert.All(finished.Where(f => f != floors.Last()), f => Assert.NotEqual(f.GetComponent<SpriteRenderer>().color, floors[floors.IndexOf(f) + 1].GetComponent<SpriteRenderer>().color));
            Assert.Contains(floors, f => f.GetComponentInChildren<SegmentWindow>() != null);
            Assert.Contains(floors, f => f.GetComponentInChildren<SegmentBricks>() != null);
            // Losing with a 3 offset and continuing must give the new full floor exactly two
            // supports.
            play.DropAt(3f);
            play.Do("continue");
            Assert.Equal(2, Below.GetComponentsInChildren<SegmentSupport>().Length);
        }

        [Fact]
        public void Weather_blends_the_presets_by_the_camera_height()
        {
            using var play = new Play();
            play.Do("wait 3");
            // t is the camera height over 30 after 3 s. At t = 0.5 the expected rain emission is
            // 200 * 0.8 * 0.5 = 80 per second and the city volume is Lerp(1, 0.3, 0.5) * 0.8 =
            // 0.52.
            float t = Camera.main.transform.position.y / 30f;
            var rain = Find("RainParticles").GetComponent<ParticleSystem>();
            Assert.True(rain.isPlaying);
            Assert.Equal(200f * 0.8f * t, rain.emission.rateOverTime.constant, 0);
            Assert.False(Find("StarParticles").GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal(Mathf.Lerp(1f, 0.3f, t) * 0.8f, Find("City").GetComponent<AudioSource>().volume, 2);
            Color sky = Camera.main.backgroundColor;
            Assert.InRange(sky.r, 0.35f, 0.6f);
            play.Do("wait 10");
            // Ten more seconds must bring between 1 and 10 thunder sounds.
            Assert.InRange(play.Count("[audio] thunder"), 1, 10);
        }

        [Fact]
        public void Camera_follows_the_tower_after_a_delay_and_scrolls_by_drag_after_a_loss()
        {
            using var play = new Play();
            play.Begin(0f);
            for (int i = 0; i < 9; i++) play.DropAt(0f);
            // After 2 s of settling, a new drop must leave the camera within 0.01 of its earlier
            // height, because it follows only after a delay.
            play.Do("wait 2");
            float before = Camera.main.transform.position.y;
            play.DropAt(0f);
            Assert.InRange(Camera.main.transform.position.y, before - 0.01f, before + 0.01f);
            play.Do("wait 2");
            // Two seconds later the camera must have risen by at least 0.5, but not past the
            // segment count minus 4.
            Assert.InRange(Camera.main.transform.position.y, before + 0.5f, Segments.Count - 4 + 0.01f);
            float far = Find("FarCity").transform.position.y;
            // The far city layer's height is expected to be a fixed linear function of the camera
            // height, moving 0.8 units for each unit the camera moves.
            Assert.Equal(4f * 0.2f + 5f * 0.8f + (Camera.main.transform.position.y - 5f) * 0.8f, far, 1);

            play.DropAt(1.5f);
            play.DropAt(2.6f);
            Assert.Equal("InGameContinue", Window);
            // After the loss, dragging 3000 scrolls the camera down to 5, and dragging -3000
            // brings it back to the segment count minus 4.
            play.Do("drag 3000");
            play.Do("wait 1");
            Assert.Equal(5f, Camera.main.transform.position.y, 2);
            play.Do("drag -3000");
            play.Do("wait 1");
            Assert.Equal(Segments.Count - 4f, Camera.main.transform.position.y, 2);
        }

        [Fact]
        public void Audio_pitch_follows_the_time_scale_and_perfect_drops()
        {
            using var play = new Play(coins: 50);
            play.Begin(0f);
            play.DropAt(0f);
            play.DropAt(0f);
            // Two perfect drops after the perfect Begin(0f) raise the perfect sound's pitch to
            // 1.1.
            Assert.Equal(1.1f, Find("Perfect").GetComponent<AudioSource>().pitch, 2);
            play.Do("slow");
            // Steps frames until the time scale is 0.5 or lower or 120 frames have passed, then
            // one more. The effects pitch must then be the time scale plus 0.2, capped at 1, to
            // one decimal.
            for (int frame = 0; frame < 120 && Time.timeScale > 0.5f; frame++) EngineHost.Step();
            EngineHost.Step();
            Assert.Equal(Math.Min(Time.timeScale + 0.2f, 1f), Find("Sfx").GetComponent<AudioSource>().pitch, 1);
        }

        [Fact]
        public void Analytics_events_carry_the_tower_parameters_to_each_receiver()
        {
            using var play = new Play(coins: 50, best: 1);
            play.Do("headstart");
            foreach (string receiver in new[] { "HBI", "Firebase", "AppsFlyer" })
            {
                // Each of the three receivers must log the headstart event once with the same
                // parameters: value 10 is the price and chips 40 the balance left from 50. The
                // doubled braces give literal braces in the expected line.
                Assert.Equal(1, play.Count($"[{receiver}] headstart_activated {{value=10, st1=gameplay, st2=menu_addons, chips=40, games=0, best_score=1, game_starts=2, games_lost=0}}"));
            }
            play.Do("wait 1.1");
            play.Do("tap");
            // After the tap, exactly one gameplay_start line must reach HBI, now with games=1.
            Assert.Single(play.Log, line => line.StartsWith("[HBI] gameplay_start") && line.Contains("games=1, best_score=1"));
        }

        [Fact]
        public void Other_buttons_open_settings_and_shop_and_the_hub_button_is_gone()
        {
            using var play = new Play();
            // No hub button exists in the start window.
            Assert.Null(Find("BackToHub"));
            play.Do("options");
            Assert.Equal("Settings", Window);
            play.Do("close");
            play.Do("shop");
            Assert.Equal("InGameCurrencyShop", Window);
            play.Do("close");
            // logged is the log length before the two commands below. Do returns null for
            // leaderboards and share, the window stays Start, and only button-click sounds may be
            // logged afterwards.
            int logged = play.Log.Count;
            Assert.Null(play.Do("leaderboards"));
            Assert.Null(play.Do("share"));
            Assert.Equal("Start", Window);
            Assert.All(play.Log.Skip(logged), line => Assert.StartsWith("[audio] buttonClick", line));
        }

        [Fact]
        public void Menus_follow_the_game()
        {
            using var play = new Play(best: 1);
            Assert.NotNull(Find("StarterPanel"));
            play.Begin(1f);
            // 1.2 s after the run starts, the starter panel and tutorial are gone, the bottom
            // panel sits at -1400 and the power-up panel is at full scale.
            play.Do("wait 1.2");
            Assert.Null(Find("StarterPanel"));
            Assert.Null(Find("Tutorial"));
            Assert.Equal(-1400f, Find("BottomPanel").transform.localPosition.y, 0);
            Assert.Equal(new Vector2(1f, 1f), (Vector2)Find("PowerUpPanel").transform.localScale);
            // Begin(1f) is not a perfect drop, and its floating score view must show +1, the same
            // single point the coin test earns.
            Assert.Equal("+1", UnityEngine.Object.FindObjectOfType<TemporaryScoreNumberView>().GetComponentInChildren<Text>().text);

            play.DropAt(3.3f);
            // A second after the loss, the bottom panel is back at -700, the power-up panel has
            // collapsed to zero height and only the share button is visible.
            play.Do("wait 1");
            Assert.Equal(-700f, Find("BottomPanel").transform.localPosition.y, 0);
            Assert.Equal(0f, Find("PowerUpPanel").transform.localScale.y, 2);
            Assert.Equal(1f, Find("Share").GetComponent<Image>().color.a);
            Assert.Equal(0f, Find("Options").GetComponent<Image>().color.a);
            Assert.Equal(0f, Find("Play").GetComponent<Image>().color.a);
        }
    }
}
