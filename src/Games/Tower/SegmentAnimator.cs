/*
 * Drives the visual lifecycle of one tower segment: sliding it out on undo, tumbling and fading a
 * cut or failed piece, spawning particle bursts, and reporting when it can be reused.
 * AnimateDestruction fades the sprite to zero alpha and then Dispose parks the body. That zero
 * alpha is what makes readyToReuse true, and Show restores full alpha so the same object can be
 * placed again.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentAnimator : MonoBehaviour
    {
        [SerializeField] private ParticleSystem normalParticlesPrefab;
        [SerializeField] private ParticleSystem lifeSavedParticlesPrefab;

        public SpriteRenderer spriteRenderer;

        private BoxCollider2D boxCollider2D;
        private Rigidbody2D rigidBody2D;
        private Transform transform;

        private void Awake()
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            boxCollider2D = GetComponent<BoxCollider2D>();
            transform = GetComponent<Transform>();
        }

        /// <summary>
        /// Slides the segment sideways until its inner edge sits on the gameplay edge, then
        /// destroys it. For example, width 10, size 2 and scale 1.5 give a target x of ±(5 + 1.5) =
        /// ±6.5. The collider becomes a trigger first, so the piece pushes nothing on its way out.
        /// </summary>
        public void AnimateUndo(bool rightSide)
        {
            BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
            boxCollider2D.isTrigger = true;
            transform.DOMoveX((GameplaySizeUtils.Width/2 + GetComponent<SegmentMover>().size*transform.localScale.x / 2) * (rightSide ? 1 : -1) , .3f).SetEase(Ease.InSine).
                OnComplete(() => Destroy(gameObject));
        }

        public void Show()
        {
            Color color = spriteRenderer.color;
            color.a = 1f;
            spriteRenderer.color = color;
        }

        public void AnimateDestruction(bool rightSide)
        {
            spriteRenderer.DOFade(0, 2f).SetEase(Ease.InOutSine).OnComplete(Dispose);

            // The body is created only on the first destruction and then kept, so a reused segment
            // does not gain an extra Rigidbody2D each time.
            if (rigidBody2D == null)
                rigidBody2D = gameObject.AddComponent<Rigidbody2D>();

            boxCollider2D.isTrigger = false;
            rigidBody2D.bodyType = RigidbodyType2D.Dynamic;
            // Positive 2D torque turns counterclockwise, so a piece on the right side spins
            // clockwise, away from the stack.
            rigidBody2D.AddTorque(rightSide ? -3 : +3);
            rigidBody2D.AddForce(Vector2.down * 100);
        }

        /// <summary>
        /// Runs when the two-second fade ends, so the sprite is already fully transparent.
        /// Switching to Kinematic and zeroing both velocities stops the parked piece from falling
        /// further.
        /// </summary>
        private void Dispose()
        {
            rigidBody2D.bodyType = RigidbodyType2D.Kinematic;
            rigidBody2D.velocity = Vector3.zero;
            rigidBody2D.angularVelocity = 0;
            //Fully "disposed"
            transform.position = new Vector3(-100, -100);
        }

        public void AnimateParticles()
        {
            var particles = Instantiate(normalParticlesPrefab, transform);
            var shape = particles.shape;
            var main = particles.main;
            var mainColor = main.startColor;
            mainColor.colorMin = spriteRenderer.color;
            // startColor is a value-type gradient, so the edited copy must be assigned back before
            // the particle system uses it.
            main.startColor = mainColor;
            // The burst radius follows the segment's horizontal scale; scale 0.4 gives radius 1.
            shape.radius = 2.5f * transform.localScale.x;
            particles.Play();
        }

        public void AnimateLifeSaved()
        {
            var particles = Instantiate(lifeSavedParticlesPrefab, transform);
            var shape = particles.shape;
            shape.radius = 5f * transform.localScale.x;
            particles.Play();
        }

        /// <summary>
        /// True only after a fade has reached exactly zero alpha. Show sets it back to false.
        /// </summary>
        public bool readyToReuse
        {
            get
            {
                return spriteRenderer.color.a == 0;
            }
        }
    }
}
