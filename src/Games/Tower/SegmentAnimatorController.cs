/*
 * Plays the animations for segments. Cut-off pieces are drawn from a pool of SegmentAnimator
 * instances that grows on demand. An undo throws one segment off and drops the top segment down a
 * unit while matching its width to the segment beneath. Particle and life-saved effects are
 * triggered on the top segment of the spawner's stack. Player input is blocked for the undo
 * animation and unblocked when its sequence completes.
 */
using System.Collections.Generic;
using H.Games.Tower;
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentAnimatorController : Singleton<SegmentAnimatorController>
    {
        const float UNDO_ANIMATION_TIME = 0.15f; //In seconds
        const float UNDO_ANIMATION_DELAY = 0.1f; //Fall delay for animation
        [SerializeField]
        private SegmentAnimator destroyedSegmentPrefab;
        private SegmentSpawner segmentSpawner;
        /// <summary>
        /// An entry is reused once it reports readyToReuse; a new instance is added only when none
        /// is ready.
        /// </summary>
        private List<SegmentAnimator> destroyedSegmentsPool;
        private float fadeOutTime;
        // Awake is called when the script instance is being loaded.
        void Awake()
        {
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            destroyedSegmentsPool = new List<SegmentAnimator>();
        }

        public void AnimateDestroyedSegment(Vector3 position, float size, bool rightSide)
        {
            SegmentAnimator animator = null;
            foreach (SegmentAnimator segment in destroyedSegmentsPool)
            {
                if (segment.readyToReuse)
                {
                    animator = segment;
                    break;
                }
            }

            if (animator == null)
            {
                animator = Instantiate(destroyedSegmentPrefab);
                destroyedSegmentsPool.Add(animator);
            }

            animator.Show();

            Transform segmentTransform = animator.transform;
            segmentTransform.position = position;
            segmentTransform.localScale = new Vector3(size, segmentTransform.localScale.y,
                segmentTransform.localScale.z);
            // Clearing isActive on the SegmentMover leaves the piece to the destruction animation
            // alone.
            animator.GetComponent<SegmentMover>().isActive = false;
            AnimateDestroyedSegment(animator, rightSide);
        }

        public void AnimateDestroyedSegment(SegmentAnimator segment, bool rightSide)
        {
            segment.AnimateDestruction(rightSide);
        }

        public void AnimateUndo(SegmentAnimator thrownSegment, SegmentAnimator mainSegment, Transform lowerSegment)
        {
            PlayerInputController playerInputController = Singleton<PlayerInputController>.GetInstance();
            playerInputController.Block();
            // The thrown segment flies off to a random side.
            thrownSegment.AnimateUndo(Random.Range(0f, 1f) > 0.5f);

            Transform mainTransform = mainSegment.transform;
            // Stops any tweens still running on the top segment so they don't stack with the undo
            // tweens.
            mainTransform.DOKill();

            Sequence animationSequence = DOTween.Sequence();
            // Both tweens are joined, so they start together after a 0.1 s delay and last 0.15 s.
            // The one-unit drop matches the one-unit height step SegmentSpawner uses per segment.
            animationSequence.Join(mainTransform.DOBlendableMoveBy(new Vector3(0, -1, 0), UNDO_ANIMATION_TIME).SetEase(Ease.OutBack).SetDelay(UNDO_ANIMATION_DELAY));
            animationSequence.Join(mainTransform.DOScaleX(lowerSegment.localScale.x, UNDO_ANIMATION_TIME).SetEase(Ease.OutBack).SetDelay(UNDO_ANIMATION_DELAY));
            animationSequence.OnComplete(() => { Singleton<PlayerInputController>.GetInstance().Unblock(); });
        }

        public void AnimateGoodSegment()
        {
            segmentSpawner.segments.Peek().GetComponent<SegmentAnimator>().AnimateParticles();
        }

        public void AnimateSavedSegment()
        {
            segmentSpawner.segments.Peek().GetComponent<SegmentAnimator>().AnimateLifeSaved();
        }
    }
}
