/*
 * Holds the tower game's saved progress, meaning best floor and chosen vanity item, on top of the
 * shared save data. MergeSave combines two saves by keeping the higher best score and best floor.
 */
using H.Common;
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.Tower
{
    /// <summary>
    /// Lets the editor create this save as an asset from the Create menu.
    /// </summary>
    [CreateAssetMenu(fileName = "TowerGameSave.asset", menuName = "Dorrania/Save/TowerGameSave")]
    public class TowerSaveData : GameSaveData
    {
        public int bestFloor;
        public string selectedItemCategory = "Presets";
        public string selectedItemId = "0";

        /// <summary>
        /// int.Parse throws FormatException when the stored id is not a whole number.
        /// </summary>
        public int GetSelectedItemId => int.Parse(selectedItemId);

        public override Dictionary<string, List<string>> GetSelectedVanityItems()
        {
            // Always reports a single category holding a single item.
            return new Dictionary<string, List<string>>()
            {
                {selectedItemCategory, new List<string> { selectedItemId } }
            };
        }

        public override void MergeSave(AbstractSaveData mergeWith)
        {
            if (mergeWith == null) return;
            var dataToMergeWith = (TowerSaveData)mergeWith;
            if (dataToMergeWith == null) return;
            // Each field takes the larger of the two values, so merging never lowers a record.
            SetBestScore((int)MathInt.Max(GetBestScore(), dataToMergeWith.GetBestScore()), false);
            bestFloor = (int)MathInt.Max(bestFloor, dataToMergeWith.bestFloor);
        }

        public override bool IsLocal => false;

        public override void SaveLocally()
        {
            HCommon.Save.SaveGame(this, true);
        }
    }
}
