/*
 * Runs a ranged boss. Within 15 units of Target it draws its rifle once and fires on a timed
 * cycle; within FollowRange it chases with the NavMeshAgent; farther away it stops. Update does
 * nothing when either the boss or its target reports isDead through HealthScript. OnAnimatorMove
 * keeps the agent's speed equal to the animation's velocity while the boss walks.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
public class GunBossAi : MonoBehaviour
{
    public Transform Target; //the enemy's target

    public GameObject Gun;
    
 
    //is he able to hit or not
    public bool canHit;

    [Header("Ranges")]
    bool isMoving;
    public bool canFollow;
   


    public float FollowRange = 30f;
    [Header("Attack Times")]
    //attack after some times (default is 4F)
    public float repeatAttackAfter = 4f; //attack repeat time. 
    float tempAttackTime;
    UnityEngine.AI.NavMeshAgent agent;
    Animator Anim; //the enemy's animator
    bool Once;
    /// <summary>
    /// Anim is fetched here, so Update and OnAnimatorMove depend on Start having run first.
    /// </summary>
    void Start()
    {
        Once = false;
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        Anim = GetComponent<Animator>();//gets the enemer's Animator component
    }
    /// <summary>
    /// Sets the Rifle and InCombat bools at once and shows Gun one second later.
    /// </summary>
    IEnumerator EnableWeapon()
    {
        
        Anim.SetBool("Rifle", true);
        Anim.SetBool("InCombat", true);
        
        yield return new WaitForSeconds(1);

        Gun.SetActive(true);
    }
    void Update()
    {
        if (!canFollow || !Target || GetComponent<HealthScript>().isDead || Target.GetComponent<HealthScript>().isDead)
        {
            return;
        }
       float Dist = Vector3.Distance(transform.position, Target.position);
            //detection from far
       if (Dist <= 15 )
       {
           print("Shoot");
           if (!Once)
           {
               StartCoroutine(EnableWeapon());
               Once = true;
           }
           if (isMoving)
               StopMoving();

           tempAttackTime += Time.deltaTime;
           // Attack1 stays true while the timer is at or below repeatAttackAfter, then drops for a
           // single frame as the timer resets. At 4 s it is held for 4 s and released for one
           // frame.
           if (repeatAttackAfter >= tempAttackTime)
           {
               transform.LookAt(Target);
               Anim.SetBool("Attack1", true);
           }
           else
           {
               tempAttackTime = 0;
               Anim.SetBool("Attack1", false);
           }
       }
        else if (Dist <= FollowRange && !isAttacking())
        {
            print("Follow");
            if (!isMoving)
            {
                // Only AxisY is set here, so OnAnimatorMove copies the speed only when the current
                // state carries the MoveTree tag or Walking was set elsewhere.
                agent.Resume();
                isMoving = true;
                Anim.SetFloat("AxisY", 1);
            }
            agent.SetDestination(Target.position);
        }
        else
        {
            if (isMoving)
                StopMoving();
        }
    }

    /// <summary>
    /// Reads only the current state of animator layer 0.
    /// </summary>
    bool isAttacking()
    {
        if (Anim.GetCurrentAnimatorStateInfo(0).IsTag("Attack1") || Anim.GetCurrentAnimatorStateInfo(0).IsTag("Attack2"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void StopMoving()
    {

        if (isMoving)
        {
            isMoving = false;
            agent.Stop();
            Anim.SetFloat("AxisY", 0);
            Anim.SetBool("Walking", false);
        }
    }

    /// <summary>
    /// The agent's speed follows the animation only while isMoving is true.
    /// </summary>
    void OnAnimatorMove()
    {
        if (Anim.GetBool("Walking") || Anim.GetCurrentAnimatorStateInfo(0).IsTag("MoveTree"))
        {
            if (isMoving)
            {
                agent.speed = Anim.velocity.magnitude;
            }
        }
    }
}
