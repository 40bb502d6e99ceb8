/*
 * Each frame, aims this object at the first entry of the ScriptManager's destinations list and
 * zeroes its roll. It shows its first child only while a destination remains.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Transform Target;
    public GameObject GameManager;
    public GameObject destinationLight;
    private void Update()
    {
        SetTarget();

        transform.LookAt(Target);
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
    }

    private void SetTarget()
    {
        var _scriptManager = GameManager.GetComponent<ScriptManager>();

        if (_scriptManager.destinations.Count > 0)
        {
            // Only one null head entry is dropped per frame, so a run of null entries clears over
            // several frames.
            if (_scriptManager.destinations[0] == null)
            {
                _scriptManager.destinations.RemoveAt(0);
            }
            if (_scriptManager.destinations.Count > 0)
            {
                Target = _scriptManager.destinations[0];
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }


    }
}
