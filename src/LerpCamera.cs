/*
 * Moves the camera along lerpPoints at speed units per real-time second, turning toward the next
 * point. It pauses at some points to show a line of text for five real-time seconds. Start fills
 * descriptions with three fixed lines, so at least four points are needed. Coming within 0.5 units
 * of a point advances currentPoint. Unless the new index is 2, movement stops and the text at i is
 * shown; WaitForAWhile then hides it, advances i and resumes. The last point shows its text and
 * ends the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LerpCamera : MonoBehaviour
{
    public Transform[] lerpPoints;
    public int currentPoint;
    public float speed = 2f;
    public float rotateSpeed = 5f;
    private string[] descriptions;
    public GameObject Description;
    int i; bool startMove =true;

    void Start()
    {
        descriptions = new string[lerpPoints.Length - 1];
        descriptions[0] = "To get this key I need to distract this guard.";
        descriptions[1] = "This Prisoner is taking food with him, either i take him down which will gather crowd and guards will be distracted";
        descriptions[2] = "Or Second Option is to turn on the fire alarm this will create panic in the room. I have to choose one way.";

        
    }

    void Update()
    {
        if (Vector3.Distance(transform.position, lerpPoints[currentPoint].position) < 0.5f)
        {
            if (currentPoint < lerpPoints.Length - 1)
            {
                currentPoint++;
                // With four points: reaching point 0 shows text 0, reaching point 1 passes
                // straight on because the new index is 2, reaching point 2 shows text 1, and the
                // last point shows text 2.
                if (startMove && !currentPoint.Equals(2))
                {
                    print("aya");
                    SetDescription(i);
                    StartCoroutine(WaitForAWhile());
                    startMove = false;
                }
            }
            else
            {
                if (startMove)
                {
                    print("khatam");
                    SetDescription(i);
                    StartCoroutine(WaitForAWhile());
                }
                startMove = false;
            }
        }

        if (startMove)
        {
            transform.position = Vector3.MoveTowards(transform.position, lerpPoints[currentPoint].position, speed * RealTime.deltaTime);
            Steering();
        }
    }

    void Steering()
    {
        Quaternion toRotation = Quaternion.LookRotation(lerpPoints[currentPoint].position - transform.position);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, RealTime.deltaTime * rotateSpeed);
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
    }

    IEnumerator WaitForAWhile()
    {
        yield return new WaitForSecondsRealtime(5f);
        Description.SetActive(false);
        // Once i reaches the last description, startMove stays false, so the camera never moves
        // again.
        if (i < descriptions.Length - 1)
        {
            i++;
            startMove = true;
        }
    }

    void SetDescription(int i)
    {
        Description.SetActive(true);
        Description.GetComponentInChildren<Text>().text = descriptions[i];
    }
}
