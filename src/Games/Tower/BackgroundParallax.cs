/*
 * Moves a background layer vertically with the camera at a reduced rate to give depth. It can also
 * fade the layer's shared material toward the camera background color once the layer drops below
 * the camera center.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class BackgroundParallax : MonoBehaviour
    {
        /// <summary>
        /// A value of 0 keeps the layer fixed in the world, and 1 makes it move exactly with the
        /// camera.
        /// </summary>
        [Range(0f, 1f)] public float parallaxModifier;

        private Transform mainCameraTransform, transform;
        private Vector3 startingPosition;
        private Vector3 cameraStartingPosition;

        private Camera mainCamera;
        [SerializeField] private bool changeAlpha;
        private MeshRenderer meshRenderer;



        private void Start()
        {
            if (changeAlpha)
            {
                meshRenderer = GetComponent<MeshRenderer>();
                // The material is shared, so resetting it to white affects every renderer that
                // uses it.
                meshRenderer.sharedMaterial.SetColor("_Color", Color.white);
                mainCamera = Camera.main;
            }
            mainCameraTransform = Camera.main.transform;
            transform = GetComponent<Transform>();
            cameraStartingPosition = mainCameraTransform.position;
            // The starting y is a blend of the layer's own y and the camera y. For example, a
            // layer at 10 with the camera at 0 and a modifier of 0.5 starts at y 5.
            startingPosition = new Vector3(transform.position.x, transform.position.y * (1 - parallaxModifier) + cameraStartingPosition.y * parallaxModifier, transform.position.z);
        }

        private void Update()
        {
            // The layer moves by the camera's vertical offset times the modifier. In the example
            // above, a camera rise to 4 puts the layer at 5 + 4 * 0.5 = 7.
            transform.position = new Vector3(
                startingPosition.x,
                startingPosition.y + (mainCameraTransform.position.y - cameraStartingPosition.y) * parallaxModifier,
                startingPosition.z
            );

            if (changeAlpha && meshRenderer != null)
            {
                float heightAboveCamera = transform.position.y - mainCameraTransform.position.y;
                if (heightAboveCamera < 0f)
                {
                    // This works out to clamp01(depth below center / orthographicSize). With size
                    // 5 and the layer 2 below, value is 0.4, so the layer is 40% of the way to the
                    // background color. At a full size or more below, it matches the background
                    // color.
                    float value = 1f - Mathf.Clamp01((Camera.main.orthographicSize - heightAboveCamera * -1) / Camera.main.orthographicSize);
                    meshRenderer.sharedMaterial.SetColor("_Color", Color.Lerp(Color.white, mainCamera.backgroundColor, value));
                }
            }
        }
    }
}
