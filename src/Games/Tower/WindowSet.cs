/*
 * Holds plain serializable data for tower windows: per-model size ranges and sprites, grouped into
 * sets, and a set number starting at -1.
 */
using System;
using System.Collections.Generic;
using H.Games.Tower;
using UnityEngine;

namespace H.Games.Tower
{
    public class CurrentWindowParameters
    {
        public int setNumber = -1;
    }

    [Serializable]
    public class WindowModel
    {
        public float minSize;
        /// <summary>
        /// Unset, the range runs from 0 to 1.
        /// </summary>
        public float maxSize = 1;
        public List<Sprite> sprites;
    }

    [Serializable]
    public class WindowSet
    {
        public List<WindowModel> windowModels;
        public float minWindowSizes;
        public float maxWindowSizes = 1;
        public bool maxSize;
        public float resizeValue;
    }
}
