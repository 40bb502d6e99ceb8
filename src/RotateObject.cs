using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public bool canRotate;
    public Vector3 toRotationVals = Vector3.zero;
    public float speed = 60f;
    public float timeOfRotation = 1f;
    public int direction = 1;

    // Update is called once per frame
    void Update()
    {
        if (canRotate)
        {
            // Lerp with speed * deltaTime approaches the target but may never equal it exactly.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(toRotationVals), speed * Time.deltaTime);

            // Angle counts rotations within Unity's epsilon as equal, whatever the Euler form of
            // the target.
            if (Quaternion.Angle(transform.rotation, Quaternion.Euler(toRotationVals)) == 0f)
            {
                canRotate = false;
            }
        }

    }
}
