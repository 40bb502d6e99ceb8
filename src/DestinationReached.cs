/*
 * Acts as a task waypoint triggered by the player: a final task completes the level through
 * ScriptManager, and any other task activates the optional next task and then destroys itself.
 */
using UnityEngine;

public class DestinationReached : MonoBehaviour
{

    public GameObject nextTask, Gm;
    public bool isFinalTask;
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (isFinalTask)
            {
                var mgr = Gm.GetComponent<ScriptManager>();
                // On level 1 only, the player sits before the level completes.
                if (mgr.level.Equals(1))
                {
                    other.GetComponent<Animator>().SetTrigger("sit");
                }
                mgr.LevelComplete();
            }
            else
            {
                if (nextTask)
                {
                    nextTask.SetActive(true);
                }
                Destroy(gameObject);
            }
        }
    }
}
