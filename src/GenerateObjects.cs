/*
 * On start, spawns one copy of ObjectToGenerate at each spawn point, with that point's rotation,
 * and hooks it into the scene. A FightingScript on the copy gets finalPoint as its object to open,
 * and ChangeAnimationState gets the next string from triggers. With canChangeParent set, the copy
 * is parented under parentObject, with its NavMeshAgent offset set and then the agent disabled.
 */
using UnityEngine;

public class GenerateObjects : MonoBehaviour
{
    public Transform[] spawnPoints;
    public Transform[] parentObject;
    public Transform[] changePoints;
    public GameObject ObjectToGenerate;
    public GameObject finalPoint;
    public string[] triggers;
    public bool canChangeParent;
    public bool canTrigger = true;

    private void Start()
    {
        GenerateObject();
    }

    private void GenerateObject()
    {
        int number = 0;

        for (int i = 0; i < spawnPoints.Length; i++)
        {

            Vector3 position = spawnPoints[i].position;
            var enemy = Instantiate(ObjectToGenerate, position, Quaternion.identity);

            enemy.SetActive(true);
            enemy.transform.rotation = spawnPoints[i].rotation;

            if (enemy.GetComponent<FightingScript>())
            {
                enemy.GetComponent<FightingScript>().objectToOpen = finalPoint;
            }

            if (canTrigger)
                ChangeTriggers(enemy);


            if (canChangeParent)
            {
                enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().baseOffset = 0.62f;
                enemy.transform.parent = parentObject[number];

                // The local number rises once, after index 1, so points 0 and 1 go under
                // parentObject[0] and every later point under parentObject[1]. It is separate from
                // the field that ChangeTriggers reads.
                if (i == 1)
                    number++;
                enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            }
        }

    }

    // Kept across calls, so the spawned enemies get the triggers in turn; an empty triggers array
    // sets none.
    int number;

    private void ChangeTriggers(GameObject enemy)
    {
        if (number < triggers.Length)
            enemy.GetComponent<ChangeAnimationState>().ChangeTrigger(triggers[number++]);
    }
}
