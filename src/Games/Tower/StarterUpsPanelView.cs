/*
 * Slides a UI panel to a target x position and destroys it when the slide ends, driven by gameplay
 * events. Start subscribes to the gameplay controller's prepare and starting-window events, waits
 * for the end of the first frame, then reads the tower save. If the best score is zero, the panel
 * is removed at once. Otherwise it stays until a starting window reparents it or gameplay
 * preparation slides it away. Destroying the object runs OnDestroy, which removes both
 * subscriptions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using H.Common;
using DG.Tweening;
using Random = UnityEngine.Random;

/*
    StarterUpsPanelView class.
     * 
    This class is responsible for displaying, hiding and moving the StarterUpsPanel according to gameplay events.
*/
namespace H.Games.Tower
{
	/// <summary>
	/// StarterUpsPanelView class. Serves as a StarterUpsPanel's view. Also responsible for displaying, hiding and moving the StarterUpsPanel according to
	/// gameplay events.
	/// </summary> 
	public class StarterUpsPanelView : MonoBehaviour
	{
		#region Public Members
		#endregion Public Members



		#region Private Members
        GameplayController gameplayController;
        /// <summary>
        /// Assigned in Start from GetComponent, this field hides the inherited transform, so every
        /// use in this class works on the RectTransform.
        /// </summary>
        RectTransform transform;
        [SerializeField]
        Transform targetPosition;
		#endregion Private Members



		#region MonoBehaviour
        private IEnumerator Start()
        {
            gameplayController = GameplayController.GetInstance();
            gameplayController.GameplayPrepare += OnGameplayPrepare;
            transform = GetComponent<RectTransform>();
            gameplayController.OnOpenStartingWindow += OnOpenStartingWindow;
            // The subscriptions above are already live while this waits, so events raised during
            // the first frame still reach the handlers.
            yield return new WaitForEndOfFrame();
            TowerSaveData save = HCommon.Save.GetGameSave<TowerSaveData>();
            // A best score of zero means a zero-duration hide, so the panel is destroyed almost
            // immediately.
            if (save.GetBestScore() == 0L)
            {
                HidePanel(true);
            }
        }
		#endregion MonoBehaviour



		#region Private Methods
        bool HasEnoughtCoinsForAnyPowerUp()
        {
            CurrencyController controller = CurrencyController.GetInstance();
            return controller.CanBuyPowerup(PowerUpType.Headstart, 1) ||
                controller.CanBuyPowerup(PowerUpType.CoinDoubler, 1) ||
                   controller.CanBuyPowerup(PowerUpType.LifeInsurance, 1);
        }

        void OnOpenStartingWindow(Transform windowTransform)
        {
            transform.SetParent(windowTransform);
        }

        void OnGameplayPrepare(bool _continue)
        {
            HidePanel(false);
        }
        void HidePanel(bool quickHide)
        {
            // An animated hide takes half of the gameplay preparation duration.
            var duration = quickHide ? 0f : AnimationConstants.GAMEPLAY_PREPARE_DURATION / 2f;
            // Stops any running tween on the panel, so a second hide replaces the first instead of
            // competing with it.
            transform.DOKill();
            // InBack pulls slightly backwards before moving, and the completion callback destroys
            // the whole GameObject.
            transform.DOMoveX(targetPosition.position.x, duration).SetEase(Ease.InBack).OnComplete(() => { Destroy(gameObject); });
        }
        void OnDestroy()
        {
            gameplayController.GameplayPrepare -= OnGameplayPrepare;
            gameplayController.OnOpenStartingWindow -= OnOpenStartingWindow;
        }
		#endregion Private Methods
	}
}
