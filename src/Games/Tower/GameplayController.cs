/*
 * Drives one tower run. Awake starts the HCommon game session and subscribes to its pause,
 * restart, continue and gameplay-start events. Start opens the start window and spawns the first
 * segment. Each move goes through PlayerMove: it asks StackController for the result, blocks
 * input, and after the returned delay spawns the next segment and unblocks input. A failed move
 * ends the run and reports the loss. Continue, undo, pause and unpause act on SegmentSpawner's
 * segment stack, whose top is the moving segment, and the UnityActions let other controllers react
 * to each phase.
 */
using H.Common;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.Tower
{
    public class GameplayController : Singleton<GameplayController>
    {
        public UnityAction GamePaused;
        public UnityAction GameUnpaused;
        public UnityAction GameplayLost;
        public UnityAction GameplayStarted;
        public UnityAction<bool> GameplayPrepare;
        public UnityAction<Transform> OnOpenStartingWindow;

        /// <summary>
        /// Cached in Awake, and every later method assumes they are set.
        /// </summary>
        SegmentSpawner segmentSpawner;
        ProgressionController progressionController;
        StackController stackController;
        AudioController soundController;
        PlayerInputController playerInputController;

        /// <summary>
        /// isGameplayStarted decides whether an unpause prepares the game; isGameplayEnded is set
        /// by a failed PlayerMove and cleared by ContinueGame.
        /// </summary>
        [HideInInspector] public bool isGameplayStarted;
        [HideInInspector] public bool isGameplayEnded;
        [HideInInspector] public bool alreadyContinued;

        /// <summary>
        /// Set from StackController's move result, so it is false after a move that lost the run.
        /// </summary>
        public bool isActive { get; private set; }
        bool isQuitting;

        void Awake()
        {
            //start game
            HCommon.Game.GameStart();
            HCommon.Save.GetGameWallet();

            //singletons
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            progressionController = Singleton<ProgressionController>.GetInstance();
            stackController = Singleton<StackController>.GetInstance();
            soundController = Singleton<AudioController>.GetInstance();
            playerInputController = Singleton<PlayerInputController>.GetInstance();
            isActive = true;

            //hook up pause/restart
            HCommon.Game.OnGamePaused += OnGamePaused;
            HCommon.Game.OnGameRestart += RestartGame;
            HCommon.Game.OnGameContinue += ContinueGame;

            //progress control
            HCommon.Game.OnGameplayStart += OnStartedGame;
        }

        /// <summary>
        /// Yielding to the end of the frame lets the other controllers finish their own Awake and
        /// Start before the window opens and the first segment spawns.
        /// </summary>
        IEnumerator Start()
        {
            //wait to end frame
            yield return new WaitForEndOfFrame();

            //open start window
            var startWindow = HCommon.Windows.OpenStart();
            if(OnOpenStartingWindow != null && startWindow != null)
            {
                OnOpenStartingWindow.Invoke(startWindow.transform);
            }
            segmentSpawner.SpawnSegment(progressionController.GetParameters());
        }

        void OnGamePaused(PauseState pauseState)
        {
            // Only an unpause that comes before the run has started prepares the game; unpausing
            // mid-run does nothing here.
            if (!pauseState.isGamePaused && !isGameplayStarted)
            {
                PrepareGame();
            }
        }

        void OnStartedGame()
        {
            Singleton<TutorialController>.GetInstance().Hide();
            isGameplayStarted = true;
            var bottomSegment = segmentSpawner.segments.First();
            // With the headstart power-up on, this segment is snapped to its perfect position
            // before the first move is taken.
            if (Singleton<HeadstartPowerUp>.GetInstance().on && !bottomSegment.IsInPerfectPosition())
            {
                bottomSegment.MoveToPerfect();
            }
            PlayerMove();
            // Drops all start-window listeners once play has begun.
            OnOpenStartingWindow = null;
        }

        public void PrepareGame()
        {
            if (GameplayPrepare != null)
            {
                GameplayPrepare(false);
            }
        }

        public void ContinueGame()
        {
            alreadyContinued = true;

            // Removes the top segment and spawns a replacement with the continue flag before
            // PlayerMove(true) runs against it.
            segmentSpawner.segments.Pop();
            segmentSpawner.SpawnSegment(progressionController.GetParameters(), true);
            PlayerMove(true);

            isGameplayEnded = false;

            if (GameplayPrepare != null) { GameplayPrepare(true); }
            if (GameplayStarted != null) { GameplayStarted(); }
        }

        public void PlayGame()
        {
            if (GameplayStarted != null) { GameplayStarted(); }
        }

        public void PlayerMove(bool _continue = false)
        {
            // `first` says whether the run goes on; `second` is passed to Invoke as the delay in
            // seconds before the next segment spawns.
            var movePassResult = stackController.PlayerMove(_continue);
            isActive = movePassResult.first;

            if (isActive)
            {
                playerInputController.Block();
                // Invoke looks the method up by name, so renaming SpawnSegment breaks this call
                // without a compile error. Input stays blocked until it runs.
                Invoke("SpawnSegment", movePassResult.second);
            }
            else
            {
                soundController.PlayGameOverClip();
                isGameplayEnded = true;

                if (GameplayLost != null) { GameplayLost(); }
                HCommon.Game.GameLost();
            }
        }

        void SpawnSegment()
        {
            playerInputController.Unblock();
            //Spawn next segment
            segmentSpawner.SpawnSegment(progressionController.GetParameters());
        }

        public void PauseGame()
        {
            HCommon.Windows.OpenPause();
            segmentSpawner.segments.Peek().Pause();

            if (GamePaused != null) { GamePaused(); }
        }

        public void UnpauseGame()
        {
            segmentSpawner.segments.Peek().UnPause();

            if (GameUnpaused != null) { GameUnpaused(); }
        }

        public bool CanUndoPlayerMove()
        {
            // Undo needs more than two segments on the stack; with a count of 2 this returns
            // false.
            if (segmentSpawner.segments.Count <= 2)
            {
                return false;
            }
            return true;
        }

        public void UndoPlayerMove()
        {
            // Each following call undoes the same move in its own system, and the sound plays only
            // when an undo actually happens.
            if (!CanUndoPlayerMove()) { return; }

            soundController.PlayUndoClip();
            progressionController.UndoPlayerMovement();
            segmentSpawner.Undo();
            Singleton<SegmentDecorator>.GetInstance().UndoPlayerMovement();
            Singleton<CameraMover>.GetInstance().UndoPlayerMovement();
        }
        
        /// <summary>
        /// Going to the background ends the HCommon session and returning starts it again, pairing
        /// with GameStart in Awake and GameEnded on quit.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                HCommon.Game.GameEnded();
            }
            else
            {
                HCommon.Game.GameStart();
            }
        }

        void RestartGame()
        {
            // Restart reloads the startup scene instead of resetting state in place.
            HCommon.Scenes.LoadStartupScene();
        }

        void OnApplicationQuit()
        {
            HCommon.Game.GameEnded();
            isQuitting = true;
        }

        void OnDestroy()
        {
            // Unsubscribing is skipped once OnApplicationQuit has run, so teardown during quit
            // does not touch HCommon.Game.
            if (!isQuitting)
            {
                HCommon.Game.OnGamePaused -= OnGamePaused;
                HCommon.Game.OnGameRestart -= RestartGame;
                HCommon.Game.OnGameContinue -= ContinueGame;
                HCommon.Game.OnGameplayStart -= OnStartedGame;
            }
        }
    }
}
