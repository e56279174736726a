/*
 * Single cloud sprite that drifts horizontally. It stops and becomes reusable once it leaves every
 * camera's view.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.Tower
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class CloudView : MonoBehaviour
    {
        public float maxVelocity;
        public float minVelocity;
        private float velocity;

        public UnityAction BecameInvisible;

        private Transform transform;
        private SpriteRenderer spriteRenderer;
        /// <summary>
        /// A zero velocity marks the cloud as idle. This holds for a fresh instance and after
        /// OnBecameInvisible, and CloudController relies on it for pooling.
        /// </summary>
        public bool ready => velocity == 0f;

        [SerializeField] private Sprite[] sprites;



        private void Awake()
        {
            transform = GetComponent<Transform>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        public void Initialize(int side)
        {
            spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
            // The speed is picked between minVelocity and maxVelocity, and side sets its
            // direction: +1 moves right, -1 moves left.
            velocity = Random.Range(minVelocity, maxVelocity) * side;
            // A random horizontal flip adds variety without extra sprites.
            transform.localScale = new Vector3(Random.Range(0f, 1f) > 0.5f ? 1f : -1f, 1f);
        }

        private void Update()
        {
            transform.position = new Vector3(transform.position.x + velocity * Time.deltaTime, transform.position.y);
        }

        private void OnBecameInvisible()
        {
            velocity = 0f;
        }
    }
}
