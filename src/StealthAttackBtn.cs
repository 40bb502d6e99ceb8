/*
 * Carries out a stealth takedown, either when pressed or when Tab is held down. It snaps Player to
 * RefPos and turns off the enemy's collider and RefPos's own collider. It hides the Canvas under
 * RefPos's parent, fires both animator triggers, then turns itself off.
 */
using UnityEngine;

public class StealthAttackBtn : MonoBehaviour {

    public GameObject Player;
    public GameObject Enemy;
    public Transform RefPos;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            AttackBtnPressed();
        }
    }

    public void AttackBtnPressed()
    {
        Player.transform.position = RefPos.position;
        Player.transform.rotation = RefPos.rotation;
        Enemy.GetComponent<Collider>().enabled = false;
        RefPos.transform.parent.transform.FindChild("Canvas").gameObject.SetActive(false);
        RefPos.GetComponent<Collider>().enabled = false; 
        Player.GetComponent<Animator>().SetTrigger("StealthAttack");
        Enemy.GetComponent<Animator>().SetTrigger("GetStealthAttack");
        // Turning itself off also stops the Tab check, since inactive objects get no Update.
        this.gameObject.SetActive(false);
    }

}
