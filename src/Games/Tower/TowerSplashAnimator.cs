/*
 * Rocks the splash object back and forth on its z axis with a DOTween sequence that loops almost
 * forever and ignores time scale.
 */
using UnityEngine;
using DG.Tweening;

namespace H.Games.Tower
{
	public class TowerSplashAnimator : MonoBehaviour
	{
		[SerializeField] private float rotationAmount;
		[SerializeField] private float animationTime;



		private void Start()
		{
			// The cycle is split 1/4, 1/2 and 1/4. It swings to -amount, across to +amount, then
			// back to zero, so one full cycle lasts animationTime.
			float segmentTime = animationTime * 0.25f;
			Vector3 angles = new Vector3(0f, 0f, rotationAmount);

			Sequence sequence = DOTween.Sequence();
			sequence.Append(transform.DOLocalRotate(angles * -1f, segmentTime).SetEase(Ease.OutSine));
			sequence.Append(transform.DOLocalRotate(angles, segmentTime * 2f).SetEase(Ease.InOutSine));
			sequence.Append(transform.DOLocalRotate(Vector3.zero, segmentTime).SetEase(Ease.InSine));
			// int.MaxValue loops make the animation effectively endless for the object's lifetime.
			sequence.SetLoops(int.MaxValue);
			// Independent update keeps the animation running when Time.timeScale is zero.
			sequence.SetUpdate(true);
			sequence.Play();
		}
	}
}
