// Stand-in for the Simple Waypoint System kit: splineMove walks its object along a path.
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public bool moving = true;

        /// <summary>Stops the walk along the path.</summary>
        public void Stop() { moving = false; }
    }
}
