/*
 * Shows a "+1" that fades in and out while rising and growing, pinned to a point in the world.
 * Animate turns the given screen position into a world point, and Update projects it back to the
 * screen every frame, so the pop-up follows camera movement. The view counts as ready once its
 * canvas group is almost fully transparent. Awake makes it transparent, so new instances are ready
 * at once and each finished animation frees the view for the pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using H.Common;

/*
TemporaryScoreNumberView class.
    This class is responsible for animating +1 when the player successfully placest a segment and achieves a point.
*/
namespace H.Games.Tower
{
	/// <summary>
	/// TemporaryScoreNumberView class. 
	/// Serves as a TemporaryScoreNumberView's view. Also responsible for animating the +1 number.
	/// </summary> 
	public class TemporaryScoreNumberView: MonoBehaviour
    {
		#region Public Members
        /// <summary>
        /// Hides the inherited transform and is cached in Awake for the per-frame update.
        /// </summary>
        new Transform transform;
        #endregion Public Members
        
        

        /// <summary>
        /// An alpha below 0.01 means the fade-out has essentially finished.
        /// </summary>
        public bool ready
        {
            get
            {
                if (canvasGroup.alpha < 0.01f)
                {
                    return true;
                }
                return false;
            }
        }
		#region Private Members
        [SerializeField]
        Text number;
        [SerializeField]
        RectTransform rootRotateTransform;
        [SerializeField]
        RectTransform rootMoveTransform;

        [SerializeField]
        CanvasGroup canvasGroup;

        Vector2 latchedPosition;
		#endregion Private Members



		#region MonoBehaviour
        void Awake()
        {
            transform = GetComponent<Transform>();
            canvasGroup.alpha = 0f;
        }
		#endregion MonoBehaviour



		#region Private Methods
        /// <summary>
        /// Animates the green number +1.
        /// </summary>
        public void Animate(long pointsAchieved, Vector2 position,int fontSize,float rotation = 0f)
        {
            // The world point is stored and re-projected every frame, which keeps the pop-up in
            // place as the camera moves.
            latchedPosition = Camera.main.ScreenToWorldPoint(position);
            // The text is always "+1", whatever pointsAchieved holds.
            number.text = "+1";
            number.fontSize = fontSize;
            rootRotateTransform.rotation = Quaternion.Euler(0f, 0f, rotation);
            // Killing earlier fades lets a reused view restart cleanly. A fade-in of 0.15 s is
            // followed by a 0.35 s fade-out that starts after it, so the view is ready again at
            // about 0.5 s.
            canvasGroup.DOKill();
            canvasGroup.DOFade(1f, 0.15f).SetEase(Ease.Flash);
            canvasGroup.DOFade(0f, 0.35f).SetEase(Ease.InFlash).SetDelay(0.15f);

            // The extra 0 to 0.15 s lengthens only the move and scale, to between 0.5 and 0.65 s,
            // so movement may continue after the fade ends.
            float delay = UnityEngine.Random.Range(0f, 0.15f);
            float jumpVerticalProportion = UnityEngine.Random.Range(0.4f, 0.85f);
            rootMoveTransform.localPosition = Vector3.zero;
            rootMoveTransform.localScale = new Vector3(0.7f, 0.7f);
            rootMoveTransform.DOKill();
            // The rise height scales with the view's width. For example, a width of 100 with a
            // proportion of 0.6 rises 60 units.
            rootMoveTransform.DOLocalMoveY(jumpVerticalProportion * rootMoveTransform.sizeDelta.x, 0.5f + delay).SetEase(Ease.Linear);
            rootMoveTransform.DOScale(1f,0.5f+delay).SetEase(Ease.Linear);
        }
        void Update()
        {
            transform.position = Camera.main.WorldToScreenPoint(latchedPosition);
        }
		#endregion Private Methods
	}
}
