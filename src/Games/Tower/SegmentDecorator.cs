/*
 * Decorates the top segment of the spawner's stack each time Decorate is called. It first picks
 * the CondignationParameters entry whose size range fits the segment's width, and on a switch
 * draws a new core colour and edge preset and tells the window spawner. It then colours the
 * segment and adds two edge sprites. Depending on the current GraphicPreset's flags and the kind
 * of placement, it also adds a roof or rail, windows, bricks and reinforcement supports. Most
 * steps also read the segment just below the top, so the stack needs at least two segments. Assets
 * are reloaded whenever the vanity item changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using H.Games.Tower;
using UnityEngine;

namespace H.Games.Tower
{
    public class GeneralDecoratorParameters
    {
        /// <summary>
        /// -1 means nothing has been picked yet, so the first draw may choose any colour.
        /// </summary>
        public int colorIndex = -1;
        public int edgePresetIndex = -1;
    }

    public class SegmentDecorator : Singleton<SegmentDecorator>
    {
        private GraphicPresetsProvider graphicPresetsProvider;
        /// <summary>
        /// Searched in order; the first entry whose range contains the width wins.
        /// </summary>
        private List<CondignationParameters> condignationParameters;
        public GeneralDecoratorParameters currentDecoratorParameters;
        public CondignationParameters chosenCondignation { get; private set; }
        private Stack<SegmentMover> segments;

        private SegmentWindowSpawner segmentWindowSpawner;

        [SerializeField]
        private List<Sprite> bricksSprites;

        public float maximumBrickOffset;
        private float brickProbability;

        [SerializeField]
        private Transform bricksPrefab;
        [SerializeField]
        private Transform roofPrefab;
        private bool roof;
        [SerializeField]
        private SegmentSupport supportPrefab;
        private Sprite finisher;

        [SerializeField]
        private List<Sprite> roofSprites;
        public float roofToRailParameter;
        [SerializeField]
        private List<Sprite> railSprites;

        [SerializeField]
        private Sprite reinforcementSprite;
        private bool reinforcement;

        private List<Color> coreColors;

        private SpriteRenderer lastShine;
        private float lastShinePosition;

        /// <summary>
        /// Counts the segments decorated since the last switch; it is reset to 0 on a switch and
        /// incremented right after.
        /// </summary>
        private int segmentsInCondignation;
        private int segmentsPerCondignation;


        /// <summary>
        /// When true, the next Decorate is forced to switch; Start and UndoPlayerMovement set it.
        /// </summary>
        private bool change;

        void Awake()
        {
            currentDecoratorParameters = new GeneralDecoratorParameters();
            segmentsInCondignation = 1;
            graphicPresetsProvider = Singleton<GraphicPresetsProvider>.GetInstance();
        }

        void OnEnable()
        {
            GraphicPresetsProvider.OnVanityItemChanged += LoadAssets;
        }

        void OnDisable()
        {
            GraphicPresetsProvider.OnVanityItemChanged -= LoadAssets;
        }

        // Use this for initialization
        void Start()
        {
            LoadAssets();
            segments = Singleton<SegmentSpawner>.GetInstance().segments;
            // The first entry stands in until the first Decorate so that RandomNewParameters has
            // edges to draw from.
            chosenCondignation = condignationParameters[0];
            RandomNewParameters();
            segmentWindowSpawner = Singleton<SegmentWindowSpawner>.GetInstance();
            change = true;
        }

        private void LoadAssets()
        {
            GraphicPreset preset = graphicPresetsProvider.preset;

            condignationParameters = preset.condignationParameters;
            brickProbability = preset.brickProbability;
            roof = preset.roof;
            reinforcement = preset.reinforcement;
            finisher = preset.finisher;
            coreColors = preset.coreColors;
            segmentsPerCondignation = preset.segmentsPerCondignation;
        }

        public void UndoPlayerMovement()
        {
            change = true;
            // Clears the finisher sprite on the segment second from the top.
            SegmentFinisher finisher = segments.Skip(1).First().GetComponentInChildren<SegmentFinisher>();
            finisher.sprite = null;
        }

        private bool ChoseCondignation(bool enlarge, bool _continue)
        {
            // A switch happens when the top width falls outside the current range, the
            // per-condignation count is reached, or on enlarge, forced change or continue.
            if (!MathInt.Contains(segments.Peek().transform.localScale.x, chosenCondignation.minSize, chosenCondignation.maxSize)
            || segmentsInCondignation >= segmentsPerCondignation
            || enlarge
            || change
            || _continue)
            {

                // Puts the finisher sprite on the segment below before the new entry takes over.
                FinishPreviousCondignation(_continue);

                CondignationParameters newCondignation = null;
                foreach (CondignationParameters parameters in condignationParameters)
                {
                    if (MathInt.Contains(segments.Peek().transform.localScale.x, parameters.minSize, parameters.maxSize))
                    {
                        newCondignation = parameters;
                        break;
                    }
                }

                if (newCondignation == null)
                {
                    // Thrown when no entry's range covers the current width.
                    throw new Exception("No parameters exist for given segment size!");
                }

                chosenCondignation = newCondignation;
                return true;

            }

            return false;
        }

        public void Decorate(bool enlarge, bool _continue = false)
        {

            // This local tells whether a switch happened; the field of the same name was already
            // cleared inside FinishPreviousCondignation when it did.
            bool change = ChoseCondignation(enlarge, _continue);
            segmentsInCondignation++;

            if (change)
            {
                RandomNewParameters();
                segmentWindowSpawner.NewCondignation();
            }

            FillColor();
            CreateEdges(2);

            if (roof)
            {
                CreateRoof();
            }

            // Windows are added only on ordinary placements, not on enlarged or continued ones.
            if (!_continue && !enlarge)
            {
                CreateWindows(change);
            }

            // Bricks are added only to segments that keep the previous condignation.
            if (!change)
            {
                CreateBricks();
            }

            if (reinforcement)
            {
                if (enlarge || _continue)
                {
                    CreateReinforcements();
                }
            }
        }

        public void CreateReinforcements()
        {
            SegmentMover setSegment = segments.Peek();
            Transform setTransform = setSegment.transform;
            Transform underTransform = segments.Skip(1).First().transform;
            // Example: a lower scale of 1, a top scale of 0.6 and a size of 4 give 1.6 world units
            // of overhang, so each support is 0.8 and is scaled down to it.
            float distanceByX = Mathf.Abs(underTransform.localScale.x - setTransform.localScale.x) * setSegment.size;
            float supportSize = distanceByX / 2f;
            SegmentSupport leftSupport = Instantiate<SegmentSupport>(supportPrefab);
            SegmentSupport rightSupport = Instantiate<SegmentSupport>(supportPrefab);
            leftSupport.sprite = reinforcementSprite;
            rightSupport.sprite = reinforcementSprite;

            if (supportSize < 1f)
            {
                leftSupport.transform.localScale = new Vector3(-supportSize, supportSize, 1);
                rightSupport.transform.localScale = new Vector3(supportSize, supportSize, 1);
            }
            else
            {
                // Otherwise the prefab's scale is kept, and only the left support is mirrored by
                // negating x.
                leftSupport.transform.localScale = new Vector3(-leftSupport.transform.localScale.x,
                    leftSupport.transform.localScale.y);
            }

            // Supports are offset from their prefab position to the left and right ends of the
            // lower segment.
            float underSegmentHalfSize = underTransform.localScale.x * setSegment.size / 2f;

            leftSupport.transform.position += new Vector3(underTransform.position.x - underSegmentHalfSize,
                underTransform.position.y);
            rightSupport.transform.position += new Vector3(underTransform.position.x + underSegmentHalfSize,
                underTransform.position.y);

            // Parented to the top segment so that they move with it.
            leftSupport.transform.parent = setTransform;
            rightSupport.transform.parent = setTransform;
        }

        private void RandomNewParameters()
        {
            // Example: with 3 colours and current index 1, the candidates are 0 and 2, so the
            // colour always changes.
            List<int> remaining = new List<int>();
            for (int i = 0; i < coreColors.Count; i++)
            {
                if (currentDecoratorParameters.colorIndex != i)
                {
                    remaining.Add(i);
                }
            }
            currentDecoratorParameters.colorIndex = remaining[UnityEngine.Random.Range(0, remaining.Count)];
            // The edge preset is drawn from the edges of the newly chosen condignation.
            currentDecoratorParameters.edgePresetIndex = UnityEngine.Random.Range(0, chosenCondignation.edges.Count);
        }

        private void FillColor()
        {
            segments.Peek().GetComponentInChildren<SpriteRenderer>().color = coreColors[currentDecoratorParameters.colorIndex];
        }

        public void CreateEdges(int count)
        {
            SegmentMover segment = segments.Peek();
            for (int i = 0; i < count; i++)
            {
                GameObject gameobject = new GameObject("edge" + i);
                SpriteRenderer spriteRenderer = gameobject.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = i == 0 ? chosenCondignation.edges[currentDecoratorParameters.edgePresetIndex].left :
                chosenCondignation.edges[currentDecoratorParameters.edgePresetIndex].right;
                spriteRenderer.sortingOrder = 3;
                // The edges are spread evenly from the left end to the right end; with count 2 and
                // size 4 they sit at -2 and +2 local units.
                float xOffset = -(segment.size / 2f) + segment.size / (count - 1) * i;
                gameobject.transform.parent = segment.transform;
                gameobject.transform.localPosition = new Vector3(xOffset, 0f);
            }
        }

        private void FinishPreviousCondignation(bool _continue = false)
        {
            change = false;
            segmentsInCondignation = 0;
            SegmentMover underSegment = segments.Skip(1).First();
            SegmentFinisher underFinisher = underSegment.GetComponentInChildren<SegmentFinisher>();
            underFinisher.sprite = finisher;

            if (_continue)
            {
                SegmentMover currentSegment = segments.Peek();
                // The finisher is a child of the lower segment; scaling it by top width / lower
                // width makes its world width follow the top segment.
                float newSizeX = underFinisher.transform.localScale.x *
                (currentSegment.transform.localScale.x /
                underSegment.transform.localScale.x);
                underFinisher.transform.localScale = new Vector3(newSizeX, underFinisher.transform.localScale.y);
            }
        }

        private void CreateBricks()
        {
            SegmentMover currentSegment = segments.Peek();
            Transform currentTransform = currentSegment.transform;
            // Skipped when the floor below already has bricks, so no two adjacent floors both get
            // them.
            if (segments.Skip(1).First().GetComponentInChildren<SegmentBricks>() != null)
            {
                return;
            }

            // Bricks appear with a probability of brickProbability.
            if (UnityEngine.Random.Range(0f, 1f) >= brickProbability)
            {
                return;
            }

            Transform bricks = Instantiate(bricksPrefab);
            Sprite sprite = bricksSprites[UnityEngine.Random.Range(0, bricksSprites.Count)];

            // Keeps maximumBrickOffset clear of the floor's ends; a floor too narrow gives up and
            // drops the brick object made for it.
            float maximumOffset = currentTransform.localScale.x * currentSegment.size / 2f - maximumBrickOffset;
            Vector3 bricksPosition = bricks.transform.localPosition;
            float leftBrickWallX = currentTransform.position.x -
            currentTransform.localScale.x * currentSegment.size / 2f;
            float rightBrickWallX = currentTransform.position.x +
            currentTransform.localScale.x * currentSegment.size / 2f;
            if (maximumOffset <= 0)
            {
                Destroy(bricks.gameObject);
                return;
            }

            // Random distance up to maximumOffset from the centre, on a random side.
            bricksPosition.x = UnityEngine.Random.Range(0, maximumOffset);
            bricksPosition.x *= UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : -1;
            bricks.position = currentTransform.position + bricksPosition;
            float leftBrickWallDistance = Mathf.Abs(leftBrickWallX - bricks.position.x);
            float rightBrickWallDistance = Mathf.Abs(rightBrickWallX - bricks.position.x);
            float minimumDistance = Mathf.Min(leftBrickWallDistance, rightBrickWallDistance);

            SpriteRenderer renderer = bricks.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            // Capped at twice the distance to the nearer wall so the bricks stay inside the floor.
            // Example: half-width 2 with bricks 1.5 right of centre allows at most 1.
            float bricksSizeX = Mathf.Min(minimumDistance * 2f, renderer.size.x);
            renderer.size = new Vector2(bricksSizeX, renderer.size.y);
            bricks.parent = currentTransform;
        }

        private void CreateWindows(bool condignationChanged)
        {
            segmentWindowSpawner.CreateWindows(condignationChanged);
        }

        private void CreateRoof()
        {
            SegmentMover currentSegment = segments.Peek();
            Transform currentTransform = currentSegment.transform;
            Transform lower = segments.Skip(1).First().transform;

            // Segments with equal x have no overhang, so no roof is made.
            if (currentTransform.position.x == lower.position.x)
            {
                return;
            }

            // Overhang width in world units; its sign depends on which segment is wider, so
            // Mathf.Abs is used below.
            float distanceByX = (lower.localScale.x - currentTransform.localScale.x) * currentSegment.size;
            Transform newRoof = Instantiate<Transform>(roofPrefab);
            newRoof.parent = currentSegment.transform;
            SpriteRenderer renderer = newRoof.GetComponentInChildren<SpriteRenderer>();
            // Narrow overhangs get a roof sprite, and overhangs of at least roofToRailParameter
            // get a rail.
            if (Mathf.Abs(distanceByX) < roofToRailParameter)
            {
                renderer.sprite = roofSprites[UnityEngine.Random.Range(0, roofSprites.Count)];
            }
            else
            {
                renderer.sprite = railSprites[UnityEngine.Random.Range(0, railSprites.Count)];
            }

            renderer.size = new Vector2(Mathf.Abs(distanceByX), 1f);

            float newSmallSegmentX;
            // The roof sits at the top segment's edge facing the lower segment's centre, flipped
            // when that edge is the right one.
            if (currentTransform.position.x < lower.position.x)
            {
                renderer.flipX = true;
                newSmallSegmentX = currentSegment.size / 2f;
            }
            else
            {
                newSmallSegmentX = -(currentSegment.size / 2f);
            }

            Vector3 newPosition = newRoof.position;
            newPosition.x = newSmallSegmentX;
            newRoof.localPosition = newPosition;
        }
    }
}
