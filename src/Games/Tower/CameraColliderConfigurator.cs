using UnityEngine;

/*
    CameraColliderConfigurator
     * 
    This class is responsible for making the camera respond with the area of the underlying
    box collider.
*/
namespace H.Games.Tower
{
    /// <summary>
    /// CameraColliderConfigurator. 
    /// Updates the box collider of the CameraCollider component according to camera projection data.
    /// </summary> 
    public class CameraColliderConfigurator : MonoBehaviour
    {
        #region MonoBehaviour
        /// <summary>
        /// Runs every frame so the collider follows changes to the orthographic size or aspect,
        /// e.g. on rotation.
        /// </summary>
        void Update()
        {
            BoxCollider2D collider = GetComponent<BoxCollider2D>();
            // The collider matches the visible area: height is 2 × orthographicSize, width is
            // height × aspect, e.g. size 5 and aspect 0.5625 give 5.625 × 10.
            collider.size = new Vector2(Camera.main.orthographicSize * 2f * Camera.main.aspect, Camera.main.orthographicSize * 2f);
        }
        #endregion
    }
}
