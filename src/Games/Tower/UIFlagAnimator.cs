/*
 * Switches a flag image between hidden and shown sprites and plays a pulse on each change. The
 * shown flag lets each call act only when the state actually changes, and AnimateHide with initial
 * set forces a hide regardless. Start makes the image fully transparent, so the first show or hide
 * also fades it in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Tower
{
   [RequireComponent (typeof(Image))]
   public class UIFlagAnimator: MonoBehaviour
   {
      [SerializeField] Sprite hiddenSprite, shownSprite;
      [SerializeField] float scale;
      [SerializeField] public float showAnimationDuration;
      [SerializeField] float hideAnimationDuration;
      Image image;
      bool shown;
      #region MonoBehaviour

      void Start()
      {
         image = GetComponent<Image>();
         shown = false;
         
         Color c = image.color;
         c.a = 0;
         image.color = c;
      }

      #endregion MonoBehaviour

      #region Public Methods

      public void AnimateShow()
      {
         if (!shown)
         {
            shown = true;
            
            transform.DOKill();
            image.DOKill();
            
            // Two yoyo loops of half the duration each go to the target and back, so the rotation
            // and scale pulse lasts the full show duration and ends at the starting values.
            transform.DORotate(Vector3.zero, showAnimationDuration/2).SetEase(Ease.OutFlash).SetLoops(2, LoopType.Yoyo);
            transform.DOScale(scale, showAnimationDuration/2).SetEase(Ease.OutFlash).SetLoops(2, LoopType.Yoyo);
            image.sprite = shownSprite;

            // The image fades in only when it is fully transparent, which happens only before the
            // first show or hide.
            if (image.color.a == 0)
            {
               image.DOFade(1, showAnimationDuration / 2).SetEase(Ease.OutFlash);
            }
         }
      }

      /// <summary>
      /// Passing initial as true bypasses the shown check, so a hide can run before any show.
      /// </summary>
      public void AnimateHide(bool initial = false)
      {
         if (shown || initial)
         {
            shown = false;

            image.sprite = hiddenSprite;
            
            // Running show tweens jump to their end first, so the pulse starts from the resting
            // scale.
            transform.DOKill(true);
            image.DOKill(true);
            
            // Unlike a show, a hide pulses only the scale and leaves the rotation unchanged.
            transform.DOScale(scale, hideAnimationDuration/2).SetEase(Ease.OutFlash).SetLoops(2, LoopType.Yoyo);    
            
            if (image.color.a == 0)
            {
               image.DOFade(1, hideAnimationDuration / 2).SetEase(Ease.OutFlash);
            }
         }
      }

      #endregion Public Methods

   }
}
