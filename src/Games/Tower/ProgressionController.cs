/*
 * Works out how the game progresses with each player move. Each move pushes a DifficultyParameters
 * entry, holding the speed and the spawn side, onto a history stack. It then updates the flag and
 * move combo models, widens the top segment when a combo is reached, spawns flags and awards
 * points through PointsModel. Undo pops the latest entry, rewinds the flag combo and removes one
 * point. Awake must run before any move is recorded, because it seeds the stack with an initial
 * entry and expands the scripted starting sides. When the game is lost, the score and the floor
 * count are offered to the save controller.
 */
using System.Collections.Generic;
using H.Games.Tower;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.Tower
{
    public class ProgressionController : Singleton<ProgressionController>
    {
        [SerializeField]
        private float defaultMovementSpeed;
        [SerializeField]
        private float movementSpeedProgressionFactor;
        [SerializeField]
        private float segmentCountPerProgression;
        [SerializeField]
        private SpeedProgressionFunction speedProgressionFunction;
        [SerializeField]
        private SpeedProgressionMode speedProgressionMode;
        /// <summary>
        /// Each entry is a run length: that many spawns in a row on the same side, with the side
        /// alternating from one run to the next.
        /// </summary>
        [SerializeField]
        private List<int> startingSimilarSideNumbers;
        /// <summary>
        /// Filled in Awake from startingSimilarSideNumbers, with one bool per scripted spawn (true
        /// means right).
        /// </summary>
        private List<bool> startingSides;
        [SerializeField]
        public FlagComboParameters flagComboParameters;
        public MoveComboParameters moveComboParameters;
        public GeneralPointsParameters generalPointsParameters;
        /// <summary>
        /// The top entry holds the parameters of the latest movement; the bottom entry is the
        /// initial one pushed in Awake.
        /// </summary>
        private Stack<DifficultyParameters> difficultyHistory;
        public UnityAction<FlagComboStatus> FlagAchieved;
        /// <summary>
        /// Arguments are the point change, the running total and the move factor; a removal passes
        /// a negative change and factor 1.
        /// </summary>
        public UnityAction<int, int, float> PointsAchieved;
        private bool lastTimeRightPositionSpawn;
        private FlagComboModel flagComboModel;
        private MoveComboModel moveComboModel;
        private FlagComboStatus flagComboStatus;
        private FlagSpawner flagSpawner;
        private SegmentSpawner segmentSpawner;
        private PlayerSaveController playerSaveController;
        private GameplayController gameplayController;
        private PointsModel pointsModel;

        // Awake is called when the script instance is being loaded.
        void Awake()
        {
            flagSpawner = Singleton<FlagSpawner>.GetInstance();
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            playerSaveController = Singleton<PlayerSaveController>.GetInstance();
            gameplayController = Singleton<GameplayController>.GetInstance();
            gameplayController.GameplayLost += OnGameplayLost;
            pointsModel = new PointsModel(generalPointsParameters, flagComboParameters);
            // The initial side is chosen at random.
            lastTimeRightPositionSpawn = Random.value > 0.5f;
            difficultyHistory = new Stack<DifficultyParameters>();
            DifficultyParameters initialParameters = new DifficultyParameters();
            initialParameters.rightPositionSpawn = lastTimeRightPositionSpawn;
            initialParameters.speed = defaultMovementSpeed;
            difficultyHistory.Push(initialParameters);

            // Example: with lastTimeRightPositionSpawn true and runs [2, 1], startingSides becomes
            // [false, false, true].
            startingSides = new List<bool>();
            bool rightSide = lastTimeRightPositionSpawn;
            foreach (int sidesCount in startingSimilarSideNumbers)
            {
                // The side flips before each run, so the first run lands on the side opposite the
                // initial entry.
                rightSide = !rightSide;
                for (int i = 0; i < sidesCount; i++)
                {
                    startingSides.Add(rightSide);
                }
            }

            flagComboModel = new FlagComboModel(flagComboParameters);
            moveComboModel = Singleton<MoveComboModel>.GetInstance();
            moveComboModel.parameters = moveComboParameters;
        }

        public void OnGameplayLost()
        {
            playerSaveController.TrySetBestScore(pointsModel.pointCount);
            playerSaveController.TrySetBestFloor(GetCurrentFloor());
        }

        public void UndoPlayerMovement()
        {
            // The initial entry is never popped, so GetParameters and CalculateNewSpeed can still
            // Peek.
            if (difficultyHistory.Count <= 1) return;
            difficultyHistory.Pop();
            flagComboModel.UndoPlayerMovement();
            RemovePoints(1);
        }

        private void RemovePoints(int pointsToRemove)
        {
            pointsModel.RemovePoints(pointsToRemove);
            if (PointsAchieved != null)
            {
                PointsAchieved.Invoke(-pointsToRemove, pointsModel.pointCount, 1);
            }
        }

        public bool RecordPlayerMovement(float factor)
        {


            DifficultyParameters newParameters = new DifficultyParameters();

            // The speed is derived from the current top entry before the new one is pushed.
            newParameters.speed = CalculateNewSpeed(factor);

            // While fewer movements than the scripted list are recorded, the side comes from
            // startingSides at the current depth (the initial entry aside), so undoing replays
            // the same side.
            if (difficultyHistory.Count - 1 < startingSides.Count)
            {
                // The index equals the number of moves recorded so far: with only the initial
                // entry, Count is 1 and index 0 is read.
                newParameters.rightPositionSpawn = startingSides[difficultyHistory.Count - 1];
            }
            else
            {
                newParameters.rightPositionSpawn = Random.value > 0.5f;
            }


            difficultyHistory.Push(newParameters);

            // A factor of exactly 1 counts as a perfect move for both combo models.
            flagComboModel.RecordPlayerMovement(factor == 1);
            moveComboModel.RecordPlayerMovement(factor == 1);

            // HandleFlagCombo must run before HandlePoints, because the points use the
            // flagComboStatus it refreshes.
            HandleFlagCombo();
            HandlePoints(factor);

            return flagComboStatus.comboAchieved;
        }

        private int GetCurrentFloor()
        {
            // The count includes the scene's first segment, which SegmentSpawner pushes in its
            // Awake.
            return segmentSpawner.segments.Count;
        }

        private float CalculateNewSpeed(float factor)
        {
            float newSpeed = 0;
            float speedProgressionFactorValue = 0;
            // mistakeCountBased adds progression only when the move was not perfect (factor not
            // 1). segmentCountBased adds it only when the segment count is a multiple of
            // segmentCountPerProgression.
            switch (speedProgressionMode)
            {
                case SpeedProgressionMode.mistakeCountBased:
                    speedProgressionFactorValue = factor == 1 ?
                        0 : movementSpeedProgressionFactor;
                    break;
                case SpeedProgressionMode.segmentCountBased:
                    // Example: with segmentCountPerProgression 5, a count of 10 applies the factor
                    // and a count of 11 applies 0.
                    speedProgressionFactorValue = segmentSpawner.segments.Count % segmentCountPerProgression == 0f ?
                        movementSpeedProgressionFactor :
                        0f;
                    break;
            }


            // Example: with a previous speed of 2 and a factor of 0.5, linear gives 2.5 and
            // exponential gives 2 * 1.5 = 3.
            switch (speedProgressionFunction)
            {
                case SpeedProgressionFunction.linear:
                    newSpeed = difficultyHistory.Peek().speed +
                            speedProgressionFactorValue;
                    break;
                case SpeedProgressionFunction.exponential:
                    newSpeed = difficultyHistory.Peek().speed *
                            (1 + speedProgressionFactorValue);
                    break;
            }

            return newSpeed;
        }

        public void HandleFlagCombo()
        {
            // Cached so that RecordPlayerMovement's return value and HandlePoints read the same
            // status.
            flagComboStatus = flagComboModel.GetComboStatus();

            if (flagComboStatus.flagAchieved)
            {
                Transform currentSegment = segmentSpawner.segments.Peek().transform;
                if (flagComboStatus.comboAchieved == true)
                {
                    // A combo on a full-width segment switches to maximum combo mode instead of
                    // widening it further.
                    if (currentSegment.localScale.x == 1)
                    {
                        flagComboStatus.maximumComboMode = true;
                    }
                    else
                    {
                        // Example: scale 0.7 with enlargeFactor 0.2 gives 0.9; scale 0.9 would
                        // give 1.1, which is clamped to 1.
                        float size = currentSegment.localScale.x
                        + flagComboParameters.enlargeFactor;

                        if (size > 1)
                        {
                            size = 1;
                        }
                        currentSegment.localScale = new Vector3(size,
                                currentSegment.localScale.y);
                    }
                }

                flagSpawner.CreateFlags(flagComboStatus.perfectFlagAchieved,
                        flagComboStatus.comboAchieved);

                if (FlagAchieved != null)
                {
                    FlagAchieved.Invoke(flagComboStatus);
                }
            }
        }

        public int GetCurrentPoints()
        {
            return pointsModel.pointCount;
        }

        private void HandlePoints(float factor)
        {
            // The rounded points come from the flag status and the move combo status; they are
            // forwarded together with the running total.
            int roundedPoints = pointsModel.CalculatePoints(factor, flagComboStatus,
                moveComboModel.currentMoveComboStatus);
            if (PointsAchieved != null)
            {
                PointsAchieved.Invoke(roundedPoints, pointsModel.pointCount, factor);
            }
        }

        public DifficultyParameters GetParameters()
        {
            // Never empty, because UndoPlayerMovement always keeps the initial entry.
            return difficultyHistory.Peek();
        }

        private void OnDestroy()
        {
            if (gameplayController != null)
            {
                // Removes the handler added in Awake.
                gameplayController.GameplayLost -= OnGameplayLost;
            }
        }
    }

}
