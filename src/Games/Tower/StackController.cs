/*
 * Resolves each player drop by comparing the active segment, which is the first item of the
 * spawner's segments, with the one beneath it, which is the second. A drop within the perfect
 * margin snaps into place. Otherwise the overhang is cut off and animated as a falling piece, or
 * the drop counts as fatal when too little overlap remains, unless a life-insurance charge can
 * absorb it. Each outcome calls the decorator, the animator controller and the progression
 * controller, then returns whether play continues.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class StackController : Singleton<StackController>
    {
        public float minumumPerfectMargin;
        public float perfectMarginFactor;
        private float defeatMargin;

        private SegmentSpawner segmentSpawner;
        private SegmentAnimatorController segmentAnimatorController;
        private SegmentDecorator segmentDecorator;
        private ProgressionController progressionController;
        private AudioController soundController;
        private LifeInsurancePowerUp lifeInsurancePowerUP;

        private Transform activeSegmentTransform;
        private Transform previousSegmentTransform;

        private void Awake()
        {
            // Computed once in Awake, so later changes to minumumPerfectMargin do not move the
            // defeat threshold.
            defeatMargin = minumumPerfectMargin / 2;

            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            segmentAnimatorController = Singleton<SegmentAnimatorController>.GetInstance();
            segmentDecorator = Singleton<SegmentDecorator>.GetInstance();
            progressionController = Singleton<ProgressionController>.GetInstance();
            lifeInsurancePowerUP = Singleton<LifeInsurancePowerUp>.GetInstance();
            soundController = Singleton<AudioController>.GetInstance();
        }

        /// <summary>
        /// The returned flag is false only on death. The float is 0 on every path except the
        /// life-saved one, which returns 0.1.
        /// </summary>
        public Tuple<bool, float> PlayerMove(bool _continue)
        {
            activeSegmentTransform = segmentSpawner.segments.Peek().transform;

            previousSegmentTransform = segmentSpawner.segments
                .Skip(1)
                .First().transform;

            segmentSpawner.segments.Peek().Stop();

            // The margin grows with the fourth root of the lower segment's width scale and is
            // floored at the minimum. For example, scale 0.5 gives about 0.841 × factor; with
            // factor 0.3 that is about 0.252, which stays above a minimum of 0.2.
            float currentPerfectMargin = Mathf.Pow(previousSegmentTransform.localScale.x, 0.25f) * perfectMarginFactor;

            if(currentPerfectMargin < minumumPerfectMargin)
            {
                currentPerfectMargin = minumumPerfectMargin;
            }

            // Both positions are world x centres, so the offset is measured between the two
            // segment centres.
            if (Mathf.Abs(activeSegmentTransform.position.x - previousSegmentTransform.position.x) <= currentPerfectMargin)
            {
                soundController.PlayPerfectSegmentClip();
                PerfectMove(_continue);
                return new Tuple<bool, float>(true, 0);
            }

            soundController.PlayBrokenSegmentClip();
            return ImperfectMove();
        }

        private Tuple<bool, float> ImperfectMove()
        {
            float delta = activeSegmentTransform.position.x - previousSegmentTransform.position.x;
            // This is the midpoint of the two centres, which is also the centre of their overlap.
            float xPosition = activeSegmentTransform.position.x - delta / 2;
            //true - the delta is on the right
            bool _moveDirectionRight = delta > 0;

            //How far we had to go
            float targetSize = segmentSpawner.segments
                .Skip(1)
                .First().size * previousSegmentTransform.localScale.x;
            // This is the overlap width in world units. It goes negative when the drop misses the
            // segment below entirely, which also lands below the defeat margin.
            float remainingXDifference = targetSize - Mathf.Abs(delta);

            if (remainingXDifference < defeatMargin)
            {
                if (lifeInsurancePowerUP.count > 0)
                {
                    return LifeSavedMove();
                }
                else
                {
                    //Dead
                    segmentAnimatorController.AnimateDestroyedSegment(segmentSpawner.segments.Peek().GetComponent<SegmentAnimator>(), _moveDirectionRight);
                    // Only the active segment falls here, and it keeps its full width.
                    return new Tuple<bool, float>(false, 0);
                }
            }

            //If we are still alive we set the new size of our segment new size
            float correctedSizeX = remainingXDifference / segmentSpawner.segments.Skip(1).First().size;

            //We stack the segment to the center
            activeSegmentTransform.position = new Vector3(xPosition, activeSegmentTransform.position.y, activeSegmentTransform.position.z);

            // Example: the lower segment has size 2 and scale 2, so it is 4 units wide. An offset
            // of 1.5 leaves an overlap of 2.5, a centre at lower x + 0.75 and a new scale of 2.5 /
            // 2 = 1.25.
            activeSegmentTransform.localScale = new Vector3(correctedSizeX, activeSegmentTransform.localScale.y, activeSegmentTransform.localScale.z);
            //We enable the collider
            activeSegmentTransform.GetComponent<BoxCollider2D>().isTrigger = false;
            
            segmentDecorator.Decorate(false, false);

            segmentAnimatorController.AnimateGoodSegment();

            Vector3 truncatedSegmentPosition = activeSegmentTransform.position;
            // This is the distance from the kept centre to the centre of the cut piece. In the
            // example it is 1.25 + 0.75 = 2, which puts the piece at lower x + 2.75, plus a 0.1
            // nudge outward.
            float truncatedSegmentSize = remainingXDifference / 2 + Mathf.Abs(delta) / 2;
            truncatedSegmentPosition.x = xPosition + (delta / Mathf.Abs(delta) * truncatedSegmentSize) + (_moveDirectionRight ? .1f : -.1f);
            // The cut piece's scale is the overhang divided by the active segment's size; in the
            // example that is 1.5 / 2 = 0.75.
            segmentAnimatorController.AnimateDestroyedSegment(truncatedSegmentPosition, Mathf.Abs(delta) / segmentSpawner.segments.Peek().size, _moveDirectionRight);

            // Passes the fraction of width kept, which is 2.5 / 4 = 0.625 in the example. Perfect
            // and saved drops pass 1.
            progressionController.RecordPlayerMovement(remainingXDifference / targetSize);

            return new Tuple<bool, float>(true, 0);
        }

        private void PerfectMove(bool _continue = false)
        {
            activeSegmentTransform.position = new Vector3(previousSegmentTransform.position.x, activeSegmentTransform.position.y, activeSegmentTransform.position.z);
            activeSegmentTransform.GetComponent<BoxCollider2D>().isTrigger = false;
            
            // The result of recording the move goes straight to the decorator as its first
            // argument.
            segmentDecorator.Decorate(progressionController.RecordPlayerMovement(1f), _continue);

            segmentAnimatorController.AnimateGoodSegment();
        }

        private Tuple<bool, float> LifeSavedMove()
        {
            Singleton<AudioController>.GetInstance().playLifeInsuranceClip();

            lifeInsurancePowerUP.count--;
            // DOKill(true) completes any running tweens on the segment first, so the snap starts
            // from a settled state.
            activeSegmentTransform.DOKill(true);
            // Decoration and the saved animation wait for this 0.085 s snap to finish; the
            // returned 0.1 is a little longer than the snap.
            activeSegmentTransform.DOMove(new Vector3(previousSegmentTransform.position.x, activeSegmentTransform.position.y, activeSegmentTransform.position.z), .085f).SetEase(Ease.InSine)
                .OnComplete(OnLifeSavedAnimationCompleted);
            activeSegmentTransform.GetComponent<BoxCollider2D>().isTrigger = false;

            return new Tuple<bool, float>(true, .1f);
        }

        private void OnLifeSavedAnimationCompleted()
        {
            segmentDecorator.Decorate(progressionController.RecordPlayerMovement(1f), false);
            segmentAnimatorController.AnimateSavedSegment();
        }
    }
}
