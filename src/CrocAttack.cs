/*
 * Drives a crocodile that, while alive and within followRange of the player, swims toward its
 * target only when the water zone reports swimming time. Within HitRange it lunges once: it plays
 * the attack animation, knocks the player back and starts ChangeTarget. ChangeTarget moves pursuit
 * to TempTarget for a while, then back to the player. Attacking blocks another lunge until that
 * finishes.
 */
using UnityEngine;
using System.Collections;


public class CrocAttack : MonoBehaviour
{

    private Transform target;

    public GameObject Player;


    public Transform TempTarget;

    public float followRange = 20f;
    public float HitRange = 8f;

    public WaterZone wz;

    private bool Attacking;
    private Animator Anim;
	private HealthScriptCroc HS;


	void Start()
	{
		HS = GetComponent<HealthScriptCroc> ();
        Anim = GetComponent<Animator>();
        // Any WaterZone set in the Inspector is replaced by the first one found in the scene.
        wz = FindObjectOfType<WaterZone>();

        Attacking = false;

        // Player must be assigned before Start runs.
        target = Player.transform;

    }

    // Update is called once per frame
    void Update()
    {
		if (HS.dead == true) 
		{
			return;
		}

        // Distance is to the current target, so it is measured to TempTarget while retreating.
        float distance = Vector3.Distance(target.transform.position, transform.position);

        if (distance > followRange)
            return;



        if (distance <= HitRange && Attacking == false)
        {

            Anim.SetBool("Attack", true);
            Attacking = true;
			// The push is always along world -Z, whichever way the crocodile faces.
			Player.GetComponent<Rigidbody>().AddForce(Vector3.back * 80 ,ForceMode.Impulse);
            StartCoroutine(ChangeTarget());
        }
        else if (distance < followRange && wz.swimTimeState == true)
        {

            // The integer overload excludes the maximum, so speed is 4 to 8, re-rolled each frame.
            int speed = Random.Range(4, 9);

            if (target != TempTarget)
                transform.LookAt(target);

            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }

    }

    IEnumerator ChangeTarget()
    {
        yield return new WaitForSeconds(2f);

        Anim.SetBool("Attack", false);
        target = TempTarget;
        transform.LookAt(target);

        // The lunge animation runs for 2 seconds and the retreat lasts 4, so lunges come at least
        // 6 seconds apart.
        yield return new WaitForSeconds(4f);

        Attacking = false;

        target = Player.transform;
    }
}
