/*
 * Darkens every listed background sprite at start by setting its color to 0.85 grey with full
 * alpha.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class BackgroundPresetView : MonoBehaviour
    {
        [SerializeField] private Transform baseTransform;
        [SerializeField] private Transform[] backgroundTransforms;



        private void Start()
        {
            foreach (Transform backgroundTransform in backgroundTransforms)
            {
                SpriteRenderer renderer = backgroundTransform.GetComponent<SpriteRenderer>();
                // The three-argument Color constructor leaves alpha at 1, so only brightness
                // changes.
                renderer.color = new Color(Color.white.r - 0.15f, Color.white.g - 0.15f, Color.white.b - 0.15f);
            }
        }
    }
}
