/*
 * Scores one placed segment. The base value comes from the width of the top segment. It is looked
 * up in the perfect ranges when the placement factor is exactly 1, and in the imperfect ranges
 * otherwise. Flag bonuses are then added, and an active move combo multiplies the total.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.Tower
{
    [System.Serializable]
    public class GeneralPointsParameters
    {
        public List<PointRange> perfectPointRanges;
        public List<PointRange> imperfectPointRanges;
    }

    [System.Serializable]
    public class PointRange
    {
        public float min;
        public float max;
        public int value;
    }

    public class PointsModel
    {
        GeneralPointsParameters generalPointsParameters;
        FlagComboParameters flagComboParameters;
        /// <summary>
        /// Counts calls to CalculatePoints, one per call, not points earned; RemovePoints subtracts
        /// from this same count.
        /// </summary>
        public int pointCount { get; private set; }
        SegmentSpawner segmentSpawner;
        
        public PointsModel(GeneralPointsParameters generalPointsParameters, FlagComboParameters flagComboParameters)
        {
            this.generalPointsParameters = generalPointsParameters;
            this.flagComboParameters = flagComboParameters;
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            pointCount = 0;
        }

        public int CalculatePoints(float factor, FlagComboStatus flagComboStatus, MoveComboStatus moveComboStatus)
        {
            var currentSegmentSize = segmentSpawner.segments.Peek().transform.localScale.x;

            int points;
            // Exact float comparison: only a factor of exactly 1.0 uses the perfect table.
            if (factor == 1.0f)
            {
                points = FindValueInRanges(currentSegmentSize, generalPointsParameters.perfectPointRanges);
            }
            else
            {
                points = FindValueInRanges(currentSegmentSize, generalPointsParameters.imperfectPointRanges);
            }

            if(flagComboStatus.perfectFlagAchieved)
            {
                points += flagComboParameters.pointsPerPerfect;
            }

            // The combo bonus needs both a reached combo and maximum combo mode.
            if(flagComboStatus.comboAchieved && flagComboStatus.maximumComboMode)
            {
                points += flagComboParameters.pointsPerCombo;
            }

            if(moveComboStatus.comboActive)
            {
                // The multiplier applies after the bonuses, so they are multiplied too: base 10,
                // perfect bonus 5 and modifier 2 give (10 + 5) * 2 = 30.
                points *= moveComboStatus.comboModifier;
            }

            pointCount++;
            return points;
        }

        public void RemovePoints(int pointsToRemove)
        {
            pointCount -= pointsToRemove;
        }

        int FindValueInRanges(float segmentSize, List<PointRange> ranges)
        {
            int value = 0;
            // Every range is checked and the last matching one wins; with no match, or an empty
            // list, the result is 0.
            foreach (var point in ranges)
            {
                if (MathInt.Contains(segmentSize, point.min, point.max))
                {
                    value = point.value;
                }
            }
            return value;
        }
    }
}
