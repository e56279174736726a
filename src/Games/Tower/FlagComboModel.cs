/*
 * Tracks whether each move was perfect. At every segmentBetweenCount-th move it reports a flag,
 * whether that flag was perfect, and whether enough perfect flags in a row form a combo. Each
 * record or undo rebuilds the status from the whole move history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace H.Games.Tower
{
    public class FlagComboModel
    {
        private FlagComboParameters parameters;
        private Stack<bool> perfectMoves;
        private FlagComboStatus currentFlagComboStatus;

        public FlagComboModel(FlagComboParameters parameters)
        {
            this.parameters = parameters;
            perfectMoves = new Stack<bool>();
        }

        public void RecordPlayerMovement(bool perfect)
        {
            perfectMoves.Push(perfect);
            CalculateCombo();
        }

        public FlagComboStatus GetComboStatus()
        {
            return currentFlagComboStatus;
        }

        private void CalculateCombo()
        {
            currentFlagComboStatus = new FlagComboStatus();
            // segmentBetweenCount must be non-zero. The stack enumerates newest first, so the
            // moves since the last flag are skipped, and the unbroken perfect run before them is
            // counted in whole flag groups, e.g. with groups of 5, a run of 10 counts 2.
            int movesSinceFlag = perfectMoves.Count % parameters.segmentBetweenCount;
            int perfectCount = CountPerfectFlags(movesSinceFlag);

            if (movesSinceFlag == 0)
            {
                currentFlagComboStatus.flagAchieved = true;

                // Acts as a clamp, so the count stops at perfectFlagsToComboCount and the combo
                // check below can match it exactly.
                while (perfectCount > parameters.perfectFlagsToComboCount)
                {
                    perfectCount = parameters.perfectFlagsToComboCount;
                }

                if (perfectCount > 0)
                {
                    currentFlagComboStatus.perfectFlagAchieved = true;
                }
                if (perfectCount == parameters.perfectFlagsToComboCount)
                {
                    currentFlagComboStatus.comboAchieved = true;
                }
            }
            currentFlagComboStatus.perfectFlagCount = perfectCount;
        }

        private int CountPerfectFlags(int toSkip)
        {
            int result = 0;

            for (int i = toSkip; i < perfectMoves.Count; i++)
            {
                if (perfectMoves.Skip(i).First())
                {
                    result++;
                }
                else
                {
                    break;
                }
            }

            return result / parameters.segmentBetweenCount;
        }

        public void UndoPlayerMovement()
        {
            // Throws InvalidOperationException when no moves are recorded.
            perfectMoves.Pop();
            CalculateCombo();
        }
    }
}
