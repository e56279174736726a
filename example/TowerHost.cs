using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using H;
using H.Common;
using H.Framework.Windows;
using H.Games.Tower;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tower.Example
{
    /// <summary>
    /// The engine's host: starts the player on the registered scenes, runs frames and turns typed
    /// commands into touches on what is on screen. It only builds, drives and reports.
    /// </summary>
    public class TowerHost
    {
        public static readonly string[] Commands =
        {
            "wait S", "tap", "play", "pause", "resume", "undo", "slow", "headstart", "doubler", "life", "continue",
            "restart", "retry", "options", "shop", "customize", "select CATEGORY ID", "close", "leaderboards", "share",
            "drag DY", "quit"
        };

        static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
        {
            { "play", "Play" }, { "undo", "Undo" }, { "slow", "Slow" }, { "headstart", "Headstart" }, { "doubler", "CoinDoubler" },
            { "life", "LifeInsurance" }, { "retry", "Restart" }, { "options", "Options" }, { "shop", "Shop" },
            { "customize", "Customization" }, { "leaderboards", "Leaderboards" }, { "share", "Share" }
        };

        public TowerHost(string saveFolder, int seed)
        {
            EngineHost.Reset();
            UnityEngine.Random.InitState(seed);
            Application.persistentDataPath = saveFolder;
            Services.CloudStorage.Folder = Path.Combine(saveFolder, "cloud");
            TowerScenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            EngineHost.Step();
            EngineHost.Step();
            EngineHost.Step();
        }

        /// <summary>Runs one command; the answer says what could not be done, if anything.</summary>
        public string Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return null;
            string command = words[0].ToLowerInvariant();
            if (EngineHost.HasQuit) return "the game has quit";
            string answer = null;
            switch (command)
            {
                case "wait":
                    float seconds = 1f;
                    if (words.Length > 1 && !TryNumber(words[1], out seconds)) return "usage: wait S";
                    EngineHost.Run(seconds);
                    return null;
                case "tap": answer = Tap(); break;
                case "pause": answer = Click(HCommon.GameplayInterface.PauseButton); break;
                case "resume": answer = OnWindow(w => w.Resume()); break;
                case "continue": answer = OnWindow(w => w.Continue()); break;
                case "restart": answer = OnWindow(w => w.Restart()); break;
                case "close":
                    if (HCommon.Windows.Current?.type == WindowType.Start) return "the start window has no close button: tap to start";
                    answer = OnWindow(w => w.Close());
                    break;
                case "select":
                    if (words.Length < 3) return "usage: select CATEGORY ID";
                    bool listed = true;
                    answer = OnWindow(w => listed = w.Select(words[1], words[2]))
                        ?? (listed ? null : $"the window lists no {words[1]} item {words[2]}");
                    break;
                case "drag":
                    if (words.Length < 2 || !TryNumber(words[1], out float dy)) return "usage: drag DY";
                    answer = Drag(dy);
                    break;
                case "quit":
                    EngineHost.Quit();
                    return null;
                default:
                    if (!buttons.TryGetValue(command, out string button)) return $"unknown command: {command}";
                    GameObject go = GameObject.Find(button);
                    answer = go == null ? $"no {button} button on screen" : Click(go.GetComponent<Button>());
                    break;
            }
            EngineHost.Step();
            return answer;
        }

        static bool TryNumber(string word, out float number) =>
            float.TryParse(word, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number);

        static void Send<T>(GameObject target, Action<T, PointerEventData> handler, PointerEventData data)
        {
            foreach (T receiver in target.GetComponents<T>()) handler(receiver, data);
        }

        static PointerEventData Pointer(float x, float y) => new PointerEventData(null) { position = new Vector2(x, y) };

        /// <summary>A tap goes to what is on top: the open window, the backdrop while it takes taps, else the game.</summary>
        static string Tap()
        {
            GameObject target = HCommon.Windows.Current?.gameObject;
            if (target == null)
            {
                GameObject backdrop = GameObject.Find("Backdrop");
                target = backdrop != null && backdrop.GetComponent<Image>().raycastTarget ? backdrop : Camera.main?.gameObject;
            }
            if (target == null) return "nothing to tap";
            PointerEventData data = Pointer(Screen.width / 2f, Screen.height / 2f);
            Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d), data);
            Send<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d), data);
            return null;
        }

        static string Click(Button button)
        {
            if (button == null) return "no such button";
            if (button.image != null && !button.image.raycastTarget) return $"{button.name} does not take taps now";
            PointerEventData data = Pointer(button.transform.position.x, button.transform.position.y);
            Send<IPointerDownHandler>(button.gameObject, (h, d) => h.OnPointerDown(d), data);
            Send<IPointerUpHandler>(button.gameObject, (h, d) => h.OnPointerUp(d), data);
            Send<IPointerClickHandler>(button.gameObject, (h, d) => h.OnPointerClick(d), data);
            return null;
        }

        static string OnWindow(Action<H.Framework.Windows.Window> action)
        {
            var window = HCommon.Windows.Current;
            if (window == null) return "no window is open";
            action(window);
            return null;
        }

        /// <summary>A finger drags over the game by dy pixels (up is positive) in six frames, then lifts.</summary>
        static string Drag(float dy)
        {
            GameObject target = Camera.main?.gameObject;
            if (target == null) return "no camera";
            float x = Screen.width / 2f, y = Screen.height / 2f;
            Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d), Pointer(x, y));
            Send<IBeginDragHandler>(target, (h, d) => h.OnBeginDrag(d), Pointer(x, y));
            for (int i = 1; i <= 6; i++)
            {
                EngineHost.Step();
                Send<IDragHandler>(target, (h, d) => h.OnDrag(d), Pointer(x, y + dy * i / 6f));
            }
            Send<IEndDragHandler>(target, (h, d) => h.OnEndDrag(d), Pointer(x, y + dy));
            return null;
        }

        static string Segment(SegmentMover segment) =>
            segment == null ? "-" : $"x={segment.transform.position.x:F2} w={segment.transform.localScale.x * segment.size:F2}";

        public string Status()
        {
            if (EngineHost.HasQuit) return "quit";
            var spawner = Singleton<SegmentSpawner>.GetInstance(false);
            var gameplay = Singleton<GameplayController>.GetInstance(false);
            if (spawner == null || gameplay == null) return $"t={Time.time:F2} loading";
            var saves = Singleton<PlayerSaveController>.GetInstance(false);
            var combo = Singleton<MoveComboModel>.GetInstance(false).currentMoveComboStatus;
            var input = Singleton<PlayerInputController>.GetInstance(false);
            SegmentMover top = spawner.segments.Peek();
            SegmentMover below = spawner.segments.Skip(1).FirstOrDefault();
            var window = HCommon.Windows.Current;
            return string.Join(" | ",
                $"t={Time.time:F2}",
                $"floors={spawner.segments.Count}",
                $"score={Singleton<ProgressionController>.GetInstance(false).GetCurrentPoints()}",
                $"best={saves.GetBestScore()}",
                $"bestFloor={saves.GetBestFloor()}",
                $"coins={HCommon.Shop.GetSoftCurrency()}",
                $"lives={Singleton<LifeInsurancePowerUp>.GetInstance(false).count}",
                combo.comboActive ? $"combo=x{combo.comboModifier} {combo.comboTimeLeft:F1}s" : $"combo=off({combo.perfectMoveCount})",
                $"speed={top.moveSpeed:F2}",
                $"moving {Segment(top)}",
                $"base {Segment(below)}",
                $"camera={Camera.main.transform.position.y:F2}",
                $"timeScale={Time.timeScale:F2}",
                $"window={(window == null ? "-" : window.type.ToString())}",
                $"paused={gameplay.isGameplayStarted && gameplay.isActive && !input.isActive}",
                $"lost={!gameplay.isActive}");
        }
    }
}
