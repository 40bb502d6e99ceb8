// Stand-in for the camera follow script of Unity's standard assets: only its angle is set.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public float angle;
}
