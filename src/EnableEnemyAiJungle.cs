/*
 * Acts as a one-shot trigger: when a Player-tagged collider enters, it enables the AI, NPCAttack
 * and CharacterDamage components on every Flesh-tagged object that has an AI, then deactivates
 * itself.
 */
using UnityEngine;

public class EnableEnemyAiJungle : MonoBehaviour {

    void EnableAi()
    {
        foreach (var item in GameObject.FindGameObjectsWithTag("Flesh"))
        {
            if (item.GetComponent<AI>())
            {
                item.GetComponent<AI>().enabled = true;
                item.GetComponent<NPCAttack>().enabled = true;
                item.GetComponent<CharacterDamage>().enabled = true;
            }
        }

    }

    void OnTriggerEnter(Collider col)
    {

        if (col.tag == "Player")
        {

            EnableAi();
            gameObject.SetActive(false);
        }
    }
}
