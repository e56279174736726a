/*
 * Shows score pop-ups near the current tower segment whenever the progression controller reports
 * points: a number, and sometimes a praise word. Views come from two lists that only grow. The
 * first ready view is reused, and a new instance of the prefab is created under this object when
 * none is free. Positions are picked at random in world space around the second segment in the
 * spawner's list, then converted to screen points for the views' Animate calls. Awake creates the
 * lists before Start subscribes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
TemporaryScoreNumberPool class. 
    This class creates a view pool of the classes TemperaryScoreNumberView and TemporaryScoreTextView and creates them when needed.
    After their animation is done, they get reused.
*/
namespace H.Games.Tower
{
	/// <summary>
	/// TemporaryScoreNumberPool class. The location to store and manage all TemporaryScoreNumberViews and TemporaryScoreTextViews.
	/// </summary>
	public class TemporaryScoreNumberPool: MonoBehaviour
	{
		#region Public Members
        /// <summary>
        /// The x and y ranges are world-unit offsets from the segment. textAddition raises the
        /// praise word's y range, and rot bounds the tilt in degrees. The three limits are
        /// inclusive upper bounds on points that choose the font size.
        /// </summary>
        public float xMin, xMax, yMin, yMax, textAddition, rotMin, rotMax, smallLimit, mediumLimit, bigLimit;
        public int smallSize, mediumSize, bigSize, hugeSize;
        #endregion Public Members
                  
        

		#region Private Members
        [SerializeField]
        TemporaryScoreNumberView temporaryScoreNumberViewPrefab;
        [SerializeField]
        TemporaryScoreTextView temporaryScoreTextViewPrefab;
        ProgressionController progressionController;
        SegmentSpawner segmentSpawner;

        /// <summary>
        /// Entries are never removed, so the list size is the peak number of pop-ups alive at once.
        /// </summary>
        List<TemporaryScoreNumberView> numberViews;
        List<TemporaryScoreTextView> textViews;
		#endregion Private Members



		#region MonoBehaviour
        void Awake()
        {
            numberViews = new List<TemporaryScoreNumberView>();
            textViews = new List<TemporaryScoreTextView>();
        }
        void Start()
        {
            progressionController = ProgressionController.GetInstance();
            segmentSpawner = SegmentSpawner.GetInstance();

            progressionController.PointsAchieved += OnPointsAchieved;
        }
		#endregion MonoBehaviour



		#region Private Methods
        /// <summary>
        /// A factor of exactly 1 picks one of three words, because the integer Random.Range
        /// excludes 3 and so yields 0 to 2. A factor of 0.97 gives GOOD, 0.92 gives OK, and 0.89
        /// gives an empty string, which means no praise is shown.
        /// </summary>
        string GetStringBasedOnFactor(float factor)
        {
            if (factor == 1f)
            {
                return ("PERFECT!,IDEAL!,EXCELLENT!").Split(',')[Random.Range(0,3)];
            }
            else if (factor >= 0.95)
            {
                return "GOOD";
            }
            else if (factor >= 0.9)
            {
                return "OK";
            }
            return string.Empty;
        }
        void OnPointsAchieved(int pointsAchieved, int pointsOverall, float factor)
        {
            // Zero or negative points show nothing and claim no views.
            if(pointsAchieved <= 0)
            {
                return;
            }
            // Both views are claimed before the code knows whether praise text will be shown.
            var numberView = FindReadyNumberView();
            var textView = FindReadyTextView();

            // The second element of segments is used as the anchor. First throws if the list has
            // fewer than two entries.
            var currentSegmentTransform = segmentSpawner.segments.Skip(1).First().transform;
            var mover = currentSegmentTransform.GetComponent<SegmentMover>();

            // Picks a random side, either +1 or -1; the praise text goes to the opposite side
            // (textSide) so the two pop-ups do not overlap.
            float numberSide = Random.Range(0f, 1f) > 0.5f ? 1 : -1;
            float textSide = numberSide * -1;
            int fontSize;
            // The checks run in ascending order, so the first limit that the points do not exceed
            // wins. With limits 1, 3 and 5, for example, 2 points gives mediumSize and 6 gives
            // hugeSize.
            if(pointsAchieved <= smallLimit)
            {
                fontSize = smallSize;
            }
            else if(pointsAchieved <= mediumLimit)
            {
                fontSize = mediumSize;
            }
            else if(pointsAchieved <= bigLimit)
            {
                fontSize = bigSize;
            }
            else
            {
                fontSize = hugeSize;
            }
            var xCoord = Random.Range(xMin, xMax);
            var yCoord = Random.Range(yMin, yMax);

            var textXCoord = Random.Range(xMin, xMax);
            // The praise word uses the same x range but a y band shifted up by textAddition.
            var textYCoord = Random.Range(yMin + textAddition, yMax + textAddition);

            float rot = Random.Range(rotMin, rotMax);

            // The x offset is a random amount within half the segment's width plus xCoord, pushed
            // toward numberSide. For example, a segment at x 0 with scale 1 and size 4 gives 0 to
            // 2 units plus xCoord. The praise position below uses a quarter of the width on the
            // opposite side.
            var numberPosition = Camera.main.WorldToScreenPoint(new Vector2(currentSegmentTransform.position.x + (Random.Range(0, currentSegmentTransform.localScale.x * mover.size / 2) + xCoord) * numberSide, currentSegmentTransform.position.y + yCoord));
            var textPosition = Camera.main.WorldToScreenPoint(new Vector2(currentSegmentTransform.position.x + (Random.Range(0, currentSegmentTransform.localScale.x * mover.size / 4) + textXCoord) * textSide, currentSegmentTransform.position.y + textYCoord));

            // Multiplying the tilt by the side and negating it makes pop-ups on the two sides lean
            // in mirrored directions.
            numberView.Animate(pointsAchieved, new Vector2(numberPosition.x, numberPosition.y), fontSize, (rot * numberSide) * -1);
            var praise = GetStringBasedOnFactor(factor);
            if(praise != string.Empty)
            {
                // The last argument is true only for a perfect factor of exactly 1.
                textView.Animate(praise, new Vector2(textPosition.x, textPosition.y), fontSize, (rot * textSide) * -1, factor == 1f);
            }
        }
        /// <summary>
        /// Performs a linear scan for the first ready view and otherwise creates a new instance of
        /// the prefab as a child of this object. The caller always receives a view.
        /// </summary>
        TemporaryScoreNumberView FindReadyNumberView()
        {
            foreach (TemporaryScoreNumberView temporaryScoreNumberView in numberViews)
            {
                if (temporaryScoreNumberView.ready)
                {
                    return temporaryScoreNumberView;
                }
            }
            TemporaryScoreNumberView newTemporaryScoreNumberView = Instantiate(temporaryScoreNumberViewPrefab, transform);
            numberViews.Add(newTemporaryScoreNumberView);
            return newTemporaryScoreNumberView;
        }
        TemporaryScoreTextView FindReadyTextView()
        {
            foreach (TemporaryScoreTextView temporaryScoreTextView in textViews)
            {
                if (temporaryScoreTextView.ready)
                {
                    return temporaryScoreTextView;
                }
            }
            TemporaryScoreTextView newTemporaryScoreTextView = Instantiate(temporaryScoreTextViewPrefab, transform);
            textViews.Add(newTemporaryScoreTextView);
            return newTemporaryScoreTextView;
        }

        /// <summary>
        /// Removes the handler added in Start.
        /// </summary>
        void OnDestroy()
        {
            progressionController.PointsAchieved -= OnPointsAchieved;
        }
		#endregion Private Methods
	}
}
