using System.Collections.Generic;
using UnityEngine;

namespace H.Common.Analytics
{
    /// <summary>
    /// A game's analytics controller: one is active at a time, adds the game's parameters to every
    /// event and logs the gameplay start.
    /// </summary>
    public abstract class BaseAnalyticsController : MonoBehaviour
    {
        internal static BaseAnalyticsController Active { get; private set; }

        /// <summary>
        /// A second live controller of the type removes itself, so the first stays active.
        /// </summary>
        protected void CheckForOtherInstances<T>() where T : BaseAnalyticsController
        {
            if (Active != null && Active is T && Active != this)
            {
                Destroy(gameObject);
                return;
            }
            Active = this;
        }

        protected virtual void OnEnable()
        {
            HCommon.Game.OnGameplayStart += OnGameplayStart;
        }

        protected virtual void OnDisable()
        {
            HCommon.Game.OnGameplayStart -= OnGameplayStart;
        }

        protected virtual void OnGameplayStart()
        {
            HCommon.Analytics.LogCustomEvent(new CustomEventData("gameplay_start", AnalyticsConst.VALUE_GAMEPLAY,
                new Dictionary<string, object>(), AnalyticsTarget.HBI | AnalyticsTarget.Firebase | AnalyticsTarget.AppsFlyer));
        }

        protected abstract void AddParameters(ref CustomEventData customEventData);

        internal void AddParametersTo(ref CustomEventData customEventData)
        {
            AddParameters(ref customEventData);
        }
    }
}
