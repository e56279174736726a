/*
 * ScriptableObject asset for floor parameters: a size range, a list of left/right edge sprite
 * pairs, and window size and margin values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.Tower
{
	[CreateAssetMenu(fileName = "ConfignationParameters", menuName = "TeldaLix/CondignationParameters")]
	public class CondignationParameters : ScriptableObject
	{
		public float minSize;
		public float maxSize;

		public List<EdgePair> edges;

		public float windowSize;

		public float windowMargin;
	}



	[System.Serializable]
	public class EdgePair
	{
		public Sprite left;
		public Sprite right;
	}
}
