/*
 * Gives three resolution modes, with None as the default zero value.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.Gestures
{
    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine
    };
}
