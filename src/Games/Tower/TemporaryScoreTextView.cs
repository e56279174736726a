using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using H.Common;

/*
TemporaryScoreTextView class.
    This class is responsible for animating of various phrases when the player achieves a certain score with certain accuracy
*/
namespace H.Games.Tower
{
	/// <summary>
	/// TemporaryScoreTextView class. 
	/// Serves as a TemporaryScoreTextView's view. Also responsible for animating words Good, Excellent, Ideal, etc.
	/// </summary> 
	public class TemporaryScoreTextView: MonoBehaviour
    {
		#region Public Members
        new Transform transform;
        #endregion Public Members
        
        

        /// <summary>
        /// Unlike the number view, free here means the scale has shrunk below 0.01, since this
        /// view's alpha stays at 1.
        /// </summary>
        public bool ready
        {
            get
            {
                if (rootMoveTransform.localScale.x < 0.01f)
                {
                    return true;
                }
                return false;
            }
        }
		#region Private Members
        [SerializeField]
        Text text;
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
        /// Animates the phrase.
        /// </summary>
        public void Animate(string praise, Vector2 position,int fontSize, float rotation = 0f, bool particles = false)
        {
            latchedPosition = Camera.main.ScreenToWorldPoint(position);
            rootRotateTransform.rotation = Quaternion.Euler(0f, 0f, rotation);
            text.text = praise;
            text.fontSize = fontSize;

            canvasGroup.alpha = 1f;

            // Starts at zero scale so the text pops up from nothing.
            rootMoveTransform.localScale = Vector3.zero;
            rootMoveTransform.localPosition = Vector3.zero;
            rootMoveTransform.DOKill();
            // Grows to 1.2 over 0.2 s, then after a 0.4 s delay shrinks to zero over 0.15 s, so
            // the view is free again about 0.55 s after it starts.
            rootMoveTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutBack);
            rootMoveTransform.DOScale(0f, 0.15f).SetEase(Ease.InCubic).SetDelay(0.4f);
        }
        void Update()
        {
            // Follows the stored world point so the text moves along with the camera.
            transform.position = Camera.main.WorldToScreenPoint(latchedPosition);
        }
		#endregion Private Methods
	}
}
