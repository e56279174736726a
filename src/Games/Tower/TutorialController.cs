/*
 * Shows tutorial hint images whose opacity rises as the active segment nears x = 0, and switches a
 * looping animation on inside a closer band. Hide fades the whole tutorial out and deactivates it,
 * and the isHiding flag stops Update from touching the images in the meantime.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class TutorialController : Singleton<TutorialController>
    {
        private const string MAX_ANIMATION_NAME = "MaxTutorial";

        [SerializeField] private Animator imagesAnimator;
        [SerializeField] private CanvasGroup tutorialGroup;
        [SerializeField] private CanvasGroup imagesGroup;

        [SerializeField] private float animationTime = 1f;
        [SerializeField] private float maxXDistance = 4.5f;
        [SerializeField] private float minXDistance = 1.5f;

        private SegmentSpawner segmentSpawner;

        /// <summary>
        /// Set by Hide so Update stops changing the image alpha while the fade-out runs.
        /// </summary>
        private bool isHiding = false;

        public void Hide()
        {
            tutorialGroup.DOFade(0, animationTime)
                .OnComplete(() => gameObject.SetActive(false));
            isHiding = true;
        }

        private void Start()
        {
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            var canvas = GetComponentInParent<Canvas>();
            // Moves under the parent Canvas's transform.
            transform.SetParent(canvas.transform);
        }

        private void Update()
        {
            // Nothing is done while no segment exists, because Peek needs at least one.
            if (isHiding || segmentSpawner.segments.Count == 0)
            {
                return;
            }

            var playerTransform = segmentSpawner.segments.Peek().transform;
            var currentDistance = Mathf.Abs(playerTransform.position.x);
            // Opacity falls linearly with distance: 0 gives 1, 3 gives about 0.333 and 4.5 gives 0
            // with the defaults. Beyond maxXDistance the raw value goes negative.
            imagesGroup.alpha = (maxXDistance - currentDistance) / maxXDistance;

            if (currentDistance <= minXDistance)
            {
                // The animator parameter is written only when its value changes, not on every
                // frame.
                if (!imagesAnimator.GetBool(MAX_ANIMATION_NAME))
                {
                    imagesAnimator.SetBool(MAX_ANIMATION_NAME, true);
                }
            }
            else 
            {
                if (imagesAnimator.GetBool(MAX_ANIMATION_NAME))
                {
                    imagesAnimator.SetBool(MAX_ANIMATION_NAME, false);
                }
            }
        }
    }
}
