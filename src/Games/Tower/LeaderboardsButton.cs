/*
 * Jumps the button straight to targetPosition, with no tween, when AnimateHide arrives from
 * BottomPanelView's broadcast.
 */
using H.Common;
using UnityEngine;

namespace H.Games.Tower
{
    public class LeaderboardsButton : MonoBehaviour
    {

        [SerializeField]
        Transform targetPosition;

        Transform transform;

        void Awake()
        {
            transform = GetComponent<Transform>();
        }

        public void OnClick()
        {
        }

        public void AnimateHide()
        {
            transform.position = targetPosition.position;
        }
    }
}
