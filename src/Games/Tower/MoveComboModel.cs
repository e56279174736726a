/*
 * Runs a timed combo over consecutive perfect moves. A perfect move extends the streak; once the
 * streak reaches perfectMovesToCombo, it activates the combo, refreshes its timer and raises
 * ComboUpdated. A non-perfect move or an expired timer ends the combo, logging an analytics event
 * and raising ComboEnded only if it was active. The streak is reset either way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using H.Common;

namespace H.Games.Tower
{
    [Serializable]
    public class MoveComboParameters
    {
        /// <summary>
        /// How many perfect moves in a row required to start combo.
        /// </summary>
        public int perfectMovesToCombo;

        /// <summary>
        /// Default amount of time combo takes.
        /// </summary>
        public float defaultComboTime;

        /// <summary>
        /// The minimum amount of time to combo
        /// </summary>
        public float miniumComboTime;

        /// <summary>
        /// How much time combo time drops per point affter the default value
        /// </summary>
        public float comboTimeDropFactor;

        /// <summary>
        /// The modifier value when the combo starts
        /// </summary>
        public int startingComboModifier;

        /// <summary>
        /// How much the modifier increased per perfect move
        /// </summary>
        public int comboModifierPerMove;
    }

    public class MoveComboStatus
    {
        public int perfectMoveCount;
        public int comboModifier;
        public bool comboActive;
        public float comboTimeLeft;
        public float maxComboTimeThisTime;
    }

    public class MoveComboModel : Singleton<MoveComboModel>
    {
        public MoveComboParameters parameters;

        /// <summary>
        /// One instance for the object's lifetime; ComboUpdated passes this same object, so
        /// listeners see it change later.
        /// </summary>
        public MoveComboStatus currentMoveComboStatus { get; private set; }


        public UnityEngine.Events.UnityAction<MoveComboStatus> ComboUpdated;
        public UnityEngine.Events.UnityAction ComboEnded;

        private void Awake()
        {
            currentMoveComboStatus = new MoveComboStatus();
        }

        private void Update()
        {
            // Counts down in scaled time, so it follows Time.timeScale; reaching zero ends the
            // combo.
            if (currentMoveComboStatus.comboActive)
            {
                // update combo timer
                currentMoveComboStatus.comboTimeLeft -= Time.deltaTime;
                if (currentMoveComboStatus.comboTimeLeft <= 0)
                {
                    EndCombo();
                }
            }
        }

        private void EndCombo()
        {
            if (currentMoveComboStatus.comboActive)
            {
                HCommon.Analytics.LogCustomEvent(new Common.Analytics.CustomEventData("combo", Common.Analytics.AnalyticsConst.VALUE_GAMEPLAY,
                    new Dictionary<string, object>()
                    {
                        { Common.Analytics.AnalyticsConst.PARAM_VALUE, currentMoveComboStatus.comboModifier }
                    },
                    Common.Analytics.AnalyticsTarget.HBI | Common.Analytics.AnalyticsTarget.Firebase | Common.Analytics.AnalyticsTarget.AppsFlyer));

                if (ComboEnded != null)
                {
                    ComboEnded();
                }
            }

            // stop the combo
            currentMoveComboStatus.comboActive = false;

            // The reset also runs when no combo was active, so a miss before the threshold
            // restarts the streak from zero.
            currentMoveComboStatus.perfectMoveCount = 0;
            currentMoveComboStatus.comboTimeLeft = 0;
            currentMoveComboStatus.comboModifier = 0;
        }

        public void RecordPlayerMovement(bool perfect)
        {
            if (perfect)
            {
                currentMoveComboStatus.perfectMoveCount++;
                CalculateCombo();
            }
            else
            {
                EndCombo();
            }
        }

        private void CalculateCombo()
        {
            if (currentMoveComboStatus.perfectMoveCount >= parameters.perfectMovesToCombo)
            {
                currentMoveComboStatus.comboActive = true;
                // Every perfect move restarts the timer, shorter for longer streaks. For example,
                // threshold 3, default 5, drop 0.5 and minimum 2 at 6 moves give 5 - 3 * 0.5 = 3.5
                // seconds, never below 2 or above 5.
                currentMoveComboStatus.comboTimeLeft = Mathf.Clamp(
                    parameters.defaultComboTime - (currentMoveComboStatus.perfectMoveCount - parameters.perfectMovesToCombo) * parameters.comboTimeDropFactor,
                    parameters.miniumComboTime,
                    parameters.defaultComboTime);
                // Keeps the full length of the timer just set, while comboTimeLeft counts down
                // from it.
                currentMoveComboStatus.maxComboTimeThisTime = currentMoveComboStatus.comboTimeLeft;
                // With startingComboModifier 2 and comboModifierPerMove 1, those 6 moves give 2 +
                // 3 * 1 = 5; the value is reset to 0 when the combo ends.
                currentMoveComboStatus.comboModifier = parameters.startingComboModifier + (currentMoveComboStatus.perfectMoveCount - parameters.perfectMovesToCombo) * parameters.comboModifierPerMove;
                if (ComboUpdated != null)
                {
                    ComboUpdated(currentMoveComboStatus);
                }
            }
        }
    }
}
