using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.Tweens
{
	/// <summary>
	/// This is internal as well, so implementations and callers stay within this assembly.
	/// </summary>
	interface ITweenValue 
	{
		//Tween this value
		void TweenValue(float floatPercentage);

		//Whether to use the unscaled delta time
		bool ignoreTimeScale { get; }

		//The duration of the current tween
		float duration { get; }

		//Ensure the TargetBehavior and value are still valid, and that this tween can proceed.
		bool ValidTarget();

		//This callback method fires when the tween has finished.
		void Finished();
	}
}
