using UnityEngine;

/*
    CameraSizeConfigurator class.
     * 
    This class is responsible for fitting the camera's area to the preferred width on screens wider than 9:16.
*/

namespace H.Games.Tower
{
	/// <summary>
	/// CameraSizeConfigurator class. Serves as a Main camera's component. Responsible for dynamic field of view.
	/// </summary> 
	public class CameraSizeConfigurator: MonoBehaviour
    {
		#region Public Members
        #endregion Public Members



		#region Private Members
        /// <summary>
        /// Half of the wanted visible width in world units, since orthographicSize is a half
        /// height.
        /// </summary>
        public float preferredScreenWidth;
		#endregion Private Members



		#region MonoBehaviour
        void Awake()
        {
            // Assume default aspect approximately equals 0.5625 (9:16).
            if (Camera.main.aspect > 0.5625f)
                Camera.main.orthographicSize = preferredScreenWidth / Camera.main.aspect;
        }
		#endregion MonoBehaviour
	}
}
