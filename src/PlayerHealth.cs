/*
 * Tracks the player's health and shows it on a slider. ApplyDamage subtracts each hit and marks
 * the player as attacked for 0.8 seconds. A surviving player gets the hit animation, a random hit
 * sound and a blood effect that lasts two seconds. At zero or below, Die runs once: it plays the
 * death animation, turns off the capsule collider and physics, and starts the level-fail sequence.
 * At start, each child body other than the root's is made kinematic and each child collider other
 * than the root's becomes a trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PlayerHealth : MonoBehaviour
{
    [HideInInspector]
    public bool die;
    public AudioClip[] hitSounds;
    public float playerHealth = 100f;
    public Slider playerHealthslider;
    public GameObject bloodTexture;
    public GameObject bloodObj;
    public GameObject gameManager;
    private bool canHit = true;
    private bool Attacked;

    public float HealthDecreaseFactor = 1f;






    // Start is called before the first frame update
    void Start()
    {
        SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), false);
    }





    IEnumerator WaitForAttackedAgain(float time)
    {
        yield return new WaitForSeconds(time);
        Attacked = false;
    }


    void ApplyDamage(float damageOnPlayer)
    {
        playerHealth -= damageOnPlayer;
        playerHealthslider.value = playerHealth;
        Attacked = true;
        StartCoroutine(WaitForAttackedAgain(0.8f));

        // A hit that lands exactly on 0 counts as death, so 100 health and a 100 damage hit kills.
        if (playerHealth <= 0)
        {
            Die();
        }

        else
        {
            GetComponent<Animator>().SetTrigger("hit");
            HitSound();
            BloodEffect();
        }
    }

    void Die()
    {
        // die makes later calls do nothing, so further hits after health drops below zero do not
        // replay the death.
        if (!die)
        {
            playerHealth = 0;
            print("Mar gya ");
            GetComponent<Animator>().SetBool("Dead", true);
            SetDieScene();
            die = true;
            StartCoroutine(FindObjectOfType<UIManager>().ShowLevelFail());
        }

    }

    void SwitchRagdoll(Rigidbody[] rbs, Collider[] cols, bool onOff)
    {
        foreach (var item in rbs)
        {
            // GetComponentsInChildren also returns this object's own components, so the root
            // Rigidbody and Collider are skipped and keep driving the player.
            if (item != GetComponent<Rigidbody>())
            {
                item.isKinematic = !onOff;
            }
        }

        foreach (var item in cols)
        {
            if (item != GetComponent<Collider>())
            {
                item.isTrigger = !onOff;
            }
        }
    }
    void SetDieScene()
    {
        GetComponent<CapsuleCollider>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    IEnumerator WaitForBloodyScreen(float time)
    {
        yield return new WaitForSeconds(time);
        bloodTexture.GetComponent<Image>().enabled = false;
    }

    void BloodEffect()
    {
        var blood = Instantiate(bloodObj, transform.position + new Vector3(0, 0.5f, 0), transform.rotation);
        Destroy(blood, 2f);
    }

    void HitSound()
    {
        var sound = GetComponent<AudioSource>();
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length - 1
        // can be chosen.
        sound.clip = hitSounds[Random.Range(0, hitSounds.Length)];
        sound.Play();
    }
}
