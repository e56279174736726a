/*
 * Exercises the tower game's rules by driving its own controllers and models, either inside a
 * running game built by Play or as standalone model instances. Tests reach positions, floors, the
 * wallet and logged events through the helpers imported from Play, and feed input either by
 * placing the moving floor before a move or by Play.Do commands. SetField writes private
 * configuration through reflection so a test can choose a mode before acting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using H.Common;
using H.Games.Tower;
using UnityEngine;
using Xunit;
using static Tower.Tests.Play;

namespace Tower.Tests
{
    /// <summary>The rules the jobs rest on, each on the running game's own objects.</summary>
    public class RuleTests
    {
        /// <summary>Puts the moving floor dx off its base and makes the move, as a tap does.</summary>
        static void MoveAt(float dx)
        {
            // Only x is offset from the base floor; the two-argument Vector3 constructor also sets
            // z to 0.
            Top.transform.position = new Vector3(Below.transform.position.x + dx, Top.transform.position.y);
            Get<GameplayController>().PlayerMove();
            // Advances one engine step so the move's results are in place before the caller
            // asserts.
            EngineHost.Step();
        }

        /// <summary>
        /// Looks the field up by exact name, public or not; a misspelt name makes GetField return
        /// null and SetValue throw.
        /// </summary>
        static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

        [Fact]
        public void Perfect_margin_grows_with_the_fourth_root_of_the_base_and_the_defeat_margin_is_half_the_minimum()
        {
            using var play = new Play();
            play.Begin(0f);
            // On the starting width of 4, an offset of 0.149 counts as perfect: the third segment
            // is snapped onto the base's x.
            MoveAt(0.149f);
            Assert.Equal(Below.transform.position.x, Segments.Skip(2).First().transform.position.x);
            // An offset of 0.151 is just outside the margin, so the floor is trimmed by the
            // overhang to 4 - 0.151 = 3.849.
            MoveAt(0.151f);
            Assert.Equal(4f - 0.151f, Width(Below), 3);
            MoveAt(1.85f);
            Assert.Equal(2f, Width(Below), 2);
            // After trimming to width 2, the perfect margin has shrunk to between 0.125 and 0.128,
            // as these two moves show.
            MoveAt(0.125f);
            Assert.Equal(2f, Width(Below), 2);
            MoveAt(0.128f);
            Assert.Equal(2f - 0.128f, Width(Below), 2);
            // Overhanging to within 0.04 of the full width loses; after "continue", 0.06 still
            // leaves the game active.
            MoveAt(Width(Below) - 0.04f);
            Assert.False(Get<GameplayController>().isActive);
            play.Do("continue");
            MoveAt(Width(Below) - 0.06f);
            Assert.True(Get<GameplayController>().isActive);
        }

        [Fact]
        public void Points_take_the_last_matching_range_none_gives_zero_and_bonuses_are_multiplied_by_the_combo()
        {
            using var play = new Play();
            // A value of 1 lies in both perfect ranges, and the later range, worth 5, wins over
            // the earlier one worth 1.
            var ranges = new GeneralPointsParameters
            {
                perfectPointRanges = new List<PointRange> { new PointRange { min = 0f, max = 1f, value = 1 }, new PointRange { min = 0.5f, max = 1f, value = 5 } },
                imperfectPointRanges = new List<PointRange> { new PointRange { min = 0f, max = 0.5f, value = 2 } }
            };
            var model = new PointsModel(ranges, new FlagComboParameters { pointsPerPerfect = 3, pointsPerCombo = 7 });
            var noCombo = new MoveComboStatus();
            Assert.Equal(5, model.CalculatePoints(1f, new FlagComboStatus(), noCombo));
            // 0.9 is scored from the imperfect ranges, which stop at 0.5, so nothing matches and
            // it pays 0.
            Assert.Equal(0, model.CalculatePoints(0.9f, new FlagComboStatus(), noCombo));
            var flags = new FlagComboStatus { perfectFlagAchieved = true, comboAchieved = true, maximumComboMode = true };
            // With the perfect flag, combo and maximum combo mode all set and a modifier of 4: (5
            // + 3 + 7) * 4 = 60.
            Assert.Equal((5 + 3 + 7) * 4, model.CalculatePoints(1f, flags, new MoveComboStatus { comboActive = true, comboModifier = 4 }));
            // Without maximum combo mode or an active move combo, only the perfect-flag bonus of 3
            // is added to 5.
            Assert.Equal(5 + 3, model.CalculatePoints(1f, new FlagComboStatus { perfectFlagAchieved = true, comboAchieved = true }, noCombo));
            // pointCount counts every CalculatePoints call, including the one that paid 0.
            Assert.Equal(4, model.pointCount);
        }

        [Fact]
        public void Flags_come_every_interval_count_whole_perfect_groups_capped_at_the_combo_and_undo_recounts()
        {
            // A flag falls after every 3 segments; 2 perfect flags make the combo.
            var model = new FlagComboModel(new FlagComboParameters { segmentBetweenCount = 3, perfectFlagsToComboCount = 2 });
            var seen = new List<FlagComboStatus>();
            foreach (bool perfect in new[] { false, true, true, true, true, true, true, true, true, true, true, true })
            {
                model.RecordPlayerMovement(perfect);
                seen.Add(model.GetComboStatus());
            }
            // Flags land at moves 2, 5, 8 and 11, counting from 0.
            Assert.Equal(new[] { 2, 5, 8, 11 }, seen.Select((s, i) => (s, i)).Where(x => x.s.flagAchieved).Select(x => x.i));
            // The first group holds the imperfect opening move, so it adds nothing; the count then
            // rises to 2 and stays there.
            Assert.Equal(new[] { 0, 1, 2, 2 }, seen.Where(s => s.flagAchieved).Select(s => s.perfectFlagCount));
            Assert.Equal(new[] { false, false, true, true }, seen.Where(s => s.flagAchieved).Select(s => s.comboAchieved));
            model.RecordPlayerMovement(false);
            // Undoing a later imperfect move recounts from the history and leaves the achieved
            // combo in place.
            model.UndoPlayerMovement();
            Assert.True(model.GetComboStatus().comboAchieved);
        }

        [Fact]
        public void Move_combo_shortens_its_time_to_the_minimum_raises_the_modifier_and_ends_when_the_time_runs_out()
        {
            using var play = new Play();
            MoveComboModel combo = Get<MoveComboModel>();
            // Five perfect moves raise the modifier to 4 and set the combo time to 2 seconds; five
            // more reach 9 and 1 second.
            for (int i = 0; i < 5; i++) combo.RecordPlayerMovement(true);
            Assert.Equal(4, combo.currentMoveComboStatus.comboModifier);
            Assert.Equal(2f, combo.currentMoveComboStatus.comboTimeLeft);
            for (int i = 0; i < 5; i++) combo.RecordPlayerMovement(true);
            Assert.Equal(9, combo.currentMoveComboStatus.comboModifier);
            Assert.Equal(1f, combo.currentMoveComboStatus.comboTimeLeft);
            // 0.9 seconds leaves the combo active; 0.2 more passes the 1-second limit, and the
            // ended combo is logged once with its value 9.
            play.Do("wait 0.9");
            Assert.True(combo.currentMoveComboStatus.comboActive);
            play.Do("wait 0.2");
            Assert.False(combo.currentMoveComboStatus.comboActive);
            Assert.Equal(1, play.Count("[HBI] combo {value=9"));
        }

        [Fact]
        public void Speed_grows_exponentially_on_mistakes_only_in_the_mistake_mode()
        {
            using var play = new Play();
            ProgressionController progression = Get<ProgressionController>();
            // Both private settings are switched before any move so the mistake-based, exponential
            // rule applies.
            SetField(progression, "speedProgressionMode", SpeedProgressionMode.mistakeCountBased);
            SetField(progression, "speedProgressionFunction", SpeedProgressionFunction.exponential);
            // 0.9 counts as a mistake and multiplies the base speed of 3 by 1.2; the perfect 1f
            // that follows leaves it at 3.6.
            progression.RecordPlayerMovement(0.9f);
            Assert.Equal(3f * 1.2f, progression.GetParameters().speed, 4);
            progression.RecordPlayerMovement(1f);
            Assert.Equal(3f * 1.2f, progression.GetParameters().speed, 4);
            // Three undos against two moves still return exactly to the base speed of 3.
            progression.UndoPlayerMovement();
            progression.UndoPlayerMovement();
            progression.UndoPlayerMovement();
            Assert.Equal(3f, progression.GetParameters().speed);
        }

        [Fact]
        public void Coin_gains_below_the_minimum_pay_nothing_even_doubled_and_the_rest_round_up()
        {
            using var play = new Play();
            var progression = Get<ProgressionController>();
            // The first two gains leave the balance at 0, and the next adds 2.
            progression.PointsAchieved(1, 1, 1f);
            progression.PointsAchieved(-1, 0, 1f);
            Assert.Equal(0, HCommon.Shop.GetSoftCurrency());
            progression.PointsAchieved(3, 3, 1f);
            Assert.Equal(2, HCommon.Shop.GetSoftCurrency());
            // With the coin doubler on, the small gain still pays nothing, and the last adds 3,
            // for 5 in all.
            Get<CoinDoublerPowerUp>().on = true;
            progression.PointsAchieved(1, 4, 1f);
            progression.PointsAchieved(3, 7, 1f);
            Assert.Equal(5, HCommon.Shop.GetSoftCurrency());
        }

        [Fact]
        public void Price_is_constant_plus_addition_per_use_plus_the_power_above_one()
        {
            using var play = new Play();
            var currency = Get<CurrencyController>();
            // Undo costs 4, 8, 12 and 18 after 0 to 3 earlier uses; a fresh wallet cannot afford
            // the first.
            Assert.Equal(new[] { 4, 8, 12, 18 }, new[] { 0, 1, 2, 3 }.Select(uses => currency.GetPowerUpCost(PowerUpType.Undo, uses)));
            Assert.False(currency.BuyPowerUp(PowerUpType.Undo, 0));
        }

        [Fact]
        public void Undo_is_refused_with_two_floors_too_few_coins_or_headstart_on()
        {
            // With 50 coins, undo at the start is refused, since only the two starting floors
            // exist.
            using (var play = new Play(coins: 50, best: 1))
            {
                play.Do("undo");
                Assert.Equal(1, play.Count("[audio] Locked"));
                // Once headstart is running, a tap and undo are also refused, and no undo sound
                // ever plays.
                play.Do("headstart");
                play.Do("wait 1.1");
                play.Do("tap");
                play.Do("wait 0.2");
                play.Do("undo");
                Assert.Equal(2, play.Count("[audio] Locked"));
                Assert.Equal(0, play.Count("[audio] undo"));
            }
            // A default wallet cannot pay for undo, so the floor count stays at 4 after the drop.
            using (var broke = new Play())
            {
                broke.Begin(1f);
                broke.DropAt(1f);
                broke.Do("undo");
                Assert.Equal(1, broke.Count("[audio] Locked"));
                Assert.Equal(4, Segments.Count);
            }
        }

        [Fact]
        public void Merge_keeps_the_higher_best_score_and_floor_of_either_side_and_ignores_none()
        {
            using var play = new Play();
            var local = ScriptableObject.CreateInstance<TowerSaveData>();
            var cloud = ScriptableObject.CreateInstance<TowerSaveData>();
            local.SetBestScore(10, false);
            local.bestFloor = 3;
            cloud.SetBestScore(4, false);
            cloud.bestFloor = 8;
            // Each field is merged separately: the local score of 10 beats 4 while the cloud floor
            // of 8 beats 3; a null save changes nothing.
            local.MergeSave(cloud);
            local.MergeSave(null);
            Assert.Equal(10, local.GetBestScore());
            Assert.Equal(8, local.bestFloor);
            // A higher cloud score of 20 is taken while its lower floor of 2 is not.
            cloud.SetBestScore(20, false);
            cloud.bestFloor = 2;
            local.MergeSave(cloud);
            Assert.Equal(20, local.GetBestScore());
            Assert.Equal(8, local.bestFloor);
        }

        [Fact]
        public void Wallet_refuses_to_go_below_zero_and_reports_each_change()
        {
            using var play = new Play(coins: 5);
            var reported = new List<long>();
            HCommon.Shop.OnSoftCurrencyUpdate += reported.Add;
            // Taking 6 from 5 fails and reports nothing; each successful change reports the new
            // balance, 0 then 2.
            Assert.False(HCommon.Shop.TryRemoveSoftCurrency(6));
            Assert.True(HCommon.Shop.TryRemoveSoftCurrency(5));
            Assert.True(HCommon.Shop.TryAddSoftCurrency(2));
            Assert.Equal(new long[] { 0, 2 }, reported);
            // Reopening reloads the saved balance of 2.
            play.Reopen();
            Assert.Equal(2, HCommon.Shop.GetSoftCurrency());
        }

        [Fact]
        public void Weather_blends_the_two_presets_around_the_height()
        {
            using var play = new Play();
            var height = new GameObject("Height").transform;
            // At height 45, three seconds of updates let the rain rate reach 80, the stars 25 and
            // the city volume 0.12.
            height.position = new Vector3(0, 45f);
            SetField(Get<WeatherController>(), "heightTransform", height);
            play.Do("wait 3");
            Assert.Equal(200f * 0.4f, Find("RainParticles").GetComponent<ParticleSystem>().emission.rateOverTime.constant, 1);
            Assert.Equal(50f * 0.5f, Find("StarParticles").GetComponent<ParticleSystem>().emission.rateOverTime.constant, 1);
            Assert.Equal(0.15f * 0.8f, Find("City").GetComponent<AudioSource>().volume, 3);
        }

        [Fact]
        public void Thunder_plays_at_most_once_a_second()
        {
            using var play = new Play();
            var audio = Get<AudioController>();
            int before = play.Count("[audio] thunder");
            // The second call within the same second plays nothing.
            audio.TryPlayThunderClip();
            audio.TryPlayThunderClip();
            Assert.Equal(before + 1, play.Count("[audio] thunder"));
            // Just over a second later, a call plays the clip again.
            play.Do("wait 1.05");
            int after = play.Count("[audio] thunder");
            audio.TryPlayThunderClip();
            Assert.Equal(after + 1, play.Count("[audio] thunder"));
        }
    }
}
