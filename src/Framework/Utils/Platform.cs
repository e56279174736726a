/*
 * Names two target platforms, with Android as 0 and iOS as 1.
 */
using UnityEngine;

namespace H.Framework.Utils
{
    public enum Platform
    {
        Android,
        iOS
    }
}
