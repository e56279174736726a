/*
 * Connects the shared framework's pause, gameplay-start and score events to this game's gameplay
 * controller and score display. The local paused flag tracks whichever pause path ran last, so
 * PauseUnpause toggles correctly. Handlers added in Start are removed in OnDestroy, except during
 * application quit.
 */
using H.Common;

namespace H.Games.Tower
{
    public class UserInterfaceController : Singleton<UserInterfaceController>
    {
        private GameplayController gameplayController;
        private ProgressionController progressionController;

        private bool paused;
        private bool isQuitting;

        private void Start()
        {
            gameplayController = Singleton<GameplayController>.GetInstance();
            // Creates the shared gameplay interface before any score update can reach it through
            // the handler added below.
            HCommon.GameplayInterface.Create(null);
            progressionController = Singleton<ProgressionController>.GetInstance();
            progressionController.PointsAchieved += UpdateScore;
            HCommon.Game.OnGamePaused += PauseByFramework;
            HCommon.Game.OnGameplayStart += Unpause;
        }

        private void PauseByFramework(PauseState pauseState)
        {
            if (pauseState.isGamePaused)
            {
                // A framework pause only takes effect during live gameplay, meaning after it has
                // started and before it has ended. An unpause request is always applied.
                if (gameplayController.isGameplayStarted && !gameplayController.isGameplayEnded)
                {
                    Pause();
                }
            }
            else
            {
                Unpause();
            }
        }

        /// <summary>
        /// Only the running total is shown; the per-move score and the factor go unused here.
        /// </summary>
        private void UpdateScore(int scoreAchieved, int totalScore, float factor)
        {
            HCommon.GameplayInterface.UpdateScore(totalScore);
        }


        public void PauseUnpause()
        {
            if (paused)
            {
                Unpause();
            }
            else
            {
                Pause();
            }
        }

        private void Pause()
        {
            gameplayController.PauseGame();
            paused = true;
        }

        private void Unpause()
        {
            gameplayController.UnpauseGame();
            paused = false;
        }

        private void OnApplicationQuit()
        {
            // Unity calls this before objects are destroyed during quit, so OnDestroy can tell a
            // normal teardown from a shutdown.
            isQuitting = true;
        }

        private void OnDestroy()
        {
            if (!isQuitting)
            {
                // Unsubscribing stops events raised later from reaching handlers on a destroyed
                // object.
                StopListening();
            }
        }

        private void StopListening()
        {
            // The controller is null if the object is destroyed before Start has run.
            if (progressionController != null)
            {
                progressionController.PointsAchieved -= UpdateScore;
            }

            HCommon.Game.OnGamePaused -= PauseByFramework;
            HCommon.Game.OnGameplayStart -= Unpause;
        }
    }
}
