// Stand-in for the Standard Assets image effect NoiseAndScratches (film grain and scratches over a camera's image): there is no rendering here, so it keeps the settings the game sets and reads back.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndScratches : MonoBehaviour
    {
        /// <summary>The size of the grain; 0 shows none.</summary>
        public float grainSize = 2.0f;
    }
}
