/*
 * Chooses window sets and places windows on the top segment, using the current preset. A set is
 * picked on each new condignation, preferring one other than the current set whose size range
 * contains the top width, then falling back to any fitting set. CreateWindows either tiles windows
 * across the width inside the condignation's margins, or, for sets flagged maxSize, places one
 * window spanning the segment. Sets without maxSize skip a segment when the one below already has
 * windows or the condignation just changed. The preset is reloaded whenever the vanity item
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentWindowSpawner : Singleton<SegmentWindowSpawner>
    {
        private List<WindowSet> windowSets;
        private CurrentWindowParameters currentWindowParameters;
        private Stack<SegmentMover> segments;
        private SegmentDecorator segmentDecorator;

        [SerializeField] private Transform normalWindowPrefab;
        [SerializeField] private Transform shineWindowPrefab;

        /// <summary>
        /// Chooses between the shine and normal window prefabs.
        /// </summary>
        private bool shine;

        private void Awake()
        {
            GraphicPresetsProvider.OnVanityItemChanged += ReloadWindowSet;
        }

        private void OnDestroy()
        {
            GraphicPresetsProvider.OnVanityItemChanged -= ReloadWindowSet;
        }

        private void Start()
        {
            ReloadWindowSet();
            segments = Singleton<SegmentSpawner>.GetInstance().segments;
            segmentDecorator = Singleton<SegmentDecorator>.GetInstance();
            currentWindowParameters = new CurrentWindowParameters();
            NewCondignation();
        }

        private void ReloadWindowSet()
        {
            windowSets = Singleton<GraphicPresetsProvider>.GetInstance().preset.windowSets;
            shine = Singleton<GraphicPresetsProvider>.GetInstance().preset.shine;
        }

        public void NewCondignation()
        {
            ChoseNewSet();
        }

        private void ChoseNewSet()
        {
            List<int> availableSets = new List<int>();

            for (int i = 0; i < windowSets.Count; i++)
            {
                //Chose set different from the current set and fitting the size requirements
                if (currentWindowParameters.setNumber != i && segments.Peek().transform.localScale.x <= windowSets[i].maxWindowSizes && segments.Peek().transform.localScale.x >= windowSets[i].minWindowSizes)
                {
                    availableSets.Add(i);
                }
            }
            if (availableSets.Count == 0) //Fallback for resizing between 2 sets
            {
                for (int i = 0; i < windowSets.Count; i++)
                {
                    if (segments.Peek().transform.localScale.x <= windowSets[i].maxWindowSizes && segments.Peek().transform.localScale.x >= windowSets[i].minWindowSizes)
                    {
                        availableSets.Add(i);
                    }
                }
            }

            if (availableSets.Count == 0) throw new Exception("No sets to random from!");
            // Throws above when no set fits the width at all.
            currentWindowParameters.setNumber = availableSets[UnityEngine.Random.Range(0, availableSets.Count)];
        }


        public void CreateWindows(bool condignationChanged)
        {
            SegmentMover topSegment = segments.Peek();
            Transform segment = topSegment.transform;
            CondignationParameters chosenCondignation = segmentDecorator.chosenCondignation;

            if (!windowSets[currentWindowParameters.setNumber].maxSize)
            {
                // For tiled sets, windows appear only on floors whose lower neighbour has none.
                SegmentMover segmentBelow = segments
                .Skip(1)
                .First();

                SegmentWindow[] windowsInSegmentBelow = segmentBelow.GetComponentsInChildren<SegmentWindow>();
                if (windowsInSegmentBelow.Length > 0 || condignationChanged)
                {
                    return;
                }
            }

            SegmentWindow window;

            float windowWidth;
            float xPosition;
            int numberOfWindowsInSegment;

            if (!windowSets[currentWindowParameters.setNumber].maxSize)
            {
                // Example: scale 1, size 4, margin 0.25 and windowSize 1 give floor(3.5) = 3
                // windows, each 3.5 / 3 ≈ 1.167 wide, with the first centred at x - 2 + 0.25 +
                // 0.583.
                numberOfWindowsInSegment = Mathf.FloorToInt((segment.localScale.x * topSegment.size - chosenCondignation.windowMargin * 2) / chosenCondignation.windowSize);

                windowWidth = (segment.localScale.x * topSegment.size - chosenCondignation.windowMargin * 2) / numberOfWindowsInSegment;
                xPosition = segment.position.x - (segment.localScale.x * topSegment.size / 2) + chosenCondignation.windowMargin + windowWidth / 2;
            }
            else
            {
                numberOfWindowsInSegment = 1;

                windowWidth = segment.localScale.x * topSegment.size;
                // The single window starts at the segment's left edge.
                xPosition = segment.position.x - (segment.localScale.x * topSegment.size / 2);
            }

            Vector3 windowPosition = Vector3.zero;
            List<int> availableWindowModels = new List<int>();
            List<WindowModel> windowModels = windowSets[currentWindowParameters.setNumber].windowModels;
            for (int i = 0; i < windowModels.Count; i++)
            {
                // Only models whose size range contains the width are used; one is drawn at random
                // for each window.
                if (segment.localScale.x >= windowModels[i].minSize && segment.localScale.x <= windowModels[i].maxSize)
                {
                    availableWindowModels.Add(i);
                }
            }

            for (int i = 0; i < numberOfWindowsInSegment; i++)
            {
                windowPosition = new Vector3(0, segment.position.y, segment.position.z);
                windowPosition.x = xPosition + (i * windowWidth);
                WindowModel windowModel = windowModels[availableWindowModels[UnityEngine.Random.Range(0, availableWindowModels.Count)]];

                Sprite sprite = windowModel.sprites[UnityEngine.Random.Range(0, windowModel.sprites.Count)];


                Transform newWindow;

                if (shine)
                {
                    newWindow = Instantiate(shineWindowPrefab);
                } else
                {
                    newWindow = Instantiate(normalWindowPrefab);
                }

                window = newWindow.GetComponentInChildren<SegmentWindow>();
                window.sprite = sprite;
                // Added to the prefab's own position, so its offset is kept.
                newWindow.position += windowPosition;
                newWindow.parent = segment;
                
                // The window is scaled after parenting, so this x scale is relative to the
                // segment.
                if(windowSets[currentWindowParameters.setNumber].maxSize)
                    newWindow.localScale = new Vector3(topSegment.size / windowSets[currentWindowParameters.setNumber].resizeValue, newWindow.localScale.y, newWindow.localScale.z);
            }

        }
    }
}
