/*
 * Drives one enemy with a NavMeshAgent and an Animator. It first walks a looping waypoint route,
 * then chases and attacks Target once canFollow is set. Start arms the weapon and starts the
 * route. Each frame Update picks one distance band in a fixed order: rifle, gun, melee, shuriken,
 * chase, and otherwise stand. Every band is scaled from AttackRange, which is copied from the
 * agent's stopping distance. OnTriggerEnter advances the waypoint index, and OnAnimatorMove sets
 * the agent's speed from the animation's velocity.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start reads the agent with GetComponent, so the attribute guarantees the component exists.
/// </summary>
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
public class EnemyAiScript : MonoBehaviour
{
    public Transform Target; //the enemy's target

    [Header("Ranges")]
    //whether to move or not
    private bool isMoving;
    //how much distance to keep from player
    public float FollowRange = 20f;
    //enemy should follow player or not
    public bool canFollow;
    //enemy should roam or not
    public bool canRoam;

    [Header("Attack Conditions")]
    //contain other attack colliders
    public Collider[] OtherAttackColliders;
    //its bat object
    public GameObject Bat;
    public GameObject Gun;
    //is he able to hit or not
    public bool canHit;
    //bat
    public bool hasBat;
    //gun
    public bool hasGun;
    //rifle
    public bool hasRifle;
    public bool hasShuriken;
    //can he kick or not
    public bool canKick;
    //can he combo or not
    public bool canHitCombo;

    [Header("Attack Times")]
    //attack after some times (default is 1.5F)
    public float repeatAttackAfter = 1.5F; //attack repeat time. 
    //how much distance to keep from player for attack
    private float AttackRange;

    /// <summary>
    /// Visited in array order, wrapping from the last entry back to the first.
    /// </summary>
    public Transform[] Waypoints;

    [HideInInspector]
    public Transform followTarget;
    int currentPoint;
    /// <summary>
    /// Locks out waypoint triggers for 3 seconds after a match, so one waypoint cannot advance the
    /// index twice.
    /// </summary>
    bool isDone;
    /// <summary>
    /// One timer shared by all attack bands; an attack fires when it reaches repeatAttackAfter.
    /// </summary>
    float tempAttackTime;
    UnityEngine.AI.NavMeshAgent agent;
    Animator Anim; //the enemy's animator
    /// <summary>
    /// Stops Update from restarting EnableWeapon every frame once a weapon has been drawn.
    /// </summary>
    bool Once;

    void Awake()
    {
        // Fetched in Awake so that Start can already write animator parameters.
        Anim = GetComponent<Animator>();//gets the enemer's Animator component
    }
    void Start()
    {
        Once = false;
        //set the ComboAttack value
        if (canHitCombo)
        {
            Anim.SetBool("ComboAttack", true);
        }

        
      
        // Shuriken throwers draw no weapon at start, and when both flags are set the bat wins over
        // the gun.
        if (!hasShuriken)
        {
            if (hasBat)
            {
                StartCoroutine(EnableWeapon("Sword"));

            }

            else if (hasGun)
            {
                StartCoroutine(EnableWeapon("Pistol"));

            }
         
        }
        // Roaming starts in the walking state and marks isMoving, so a later StopMoving call
        // actually halts it.
        if (canRoam)
        {
            Anim.SetBool("Walking", true);
            Anim.SetFloat("AxisY", -1);
            isMoving = true;

            isDone = false;
            currentPoint = 0;


            // With an empty Waypoints array followTarget stays null, and the roaming branch of
            // Update never runs.
            if (Waypoints.Length > 0)
            {
                followTarget = Waypoints[currentPoint];
                
            }
        }
        agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();

        // Example: a stopping distance of 2 gives melee at 2 or less, shurikens between 8 and 16,
        // and rifle or pistol fire within 30.
        AttackRange = this.agent.stoppingDistance;

    }
   
    /// <summary>
    /// Sets the weapon's animator bool and InCombat at once and turns off the other attack
    /// colliders. After one second it shows Gun for Pistol or Rifle, and Bat for any other name,
    /// including Sword.
    /// </summary>
    IEnumerator EnableWeapon(string weaponType)
    {
        Anim.SetBool(weaponType, true);
        Anim.SetBool("InCombat", true);
        foreach (Collider col in OtherAttackColliders)
        {
            col.enabled = false;
        }
        yield return new WaitForSeconds(1);


        if (weaponType == "Pistol" || weaponType == "Rifle")
        {
            Gun.SetActive(true);
        }
        else

            Bat.SetActive(true);
    }
    /// <summary>
    /// Once one band is chosen, the branches below it are skipped for that frame.
    /// </summary>
    void Update()
    {
        //do not move if dead
        if (GetComponent<HealthScript>().isDead)
        {
            return;
        }

        // The roaming branch returns early, so canRoam has to be cleared (EnableAI does this)
        // before the enemy can chase or fight.
        if (followTarget && canRoam)
        {
            transform.LookAt(followTarget);
            agent.SetDestination(followTarget.position);
            return;
        }
    
        // Nothing happens while following is off, while there is no target, or while the target's
        // PlayerHealth reports die.
        if (!canFollow || !Target || Target.GetComponent<PlayerHealth>().die)
        { 
            
            return;
        }

        float Dist = Vector3.Distance(transform.position, Target.position);
        transform.LookAt(Target);
        // The rifle is checked before the pistol; an enemy whose Sword bool is set skips both
        // ranged bands and falls through to melee.
        if (Dist <= AttackRange * 15 && hasRifle && !Anim.GetBool("Sword"))
        {
            print("Shoot");
            if (!Once)
            {
                StartCoroutine(EnableWeapon("Rifle"));
                Once = true;
            }
            if (isMoving)
                StopMoving();

            // At 60 frames per second with repeatAttackAfter at 1.5, a shot fires about every 90
            // frames.
            tempAttackTime += Time.deltaTime;
            if (repeatAttackAfter <= tempAttackTime)
            {
                transform.LookAt(Target);
                tempAttackTime = 0;
                StartCoroutine(Attack("Attack1"));
            }
        }
        else if (Dist <= AttackRange * 15 && hasGun && !Anim.GetBool("Sword"))
        {
            print("Shoot");
            if (!Once)
            {
                StartCoroutine(EnableWeapon("Pistol"));
                Once = true;
            }
            if (isMoving)
                StopMoving();

            tempAttackTime += Time.deltaTime;
            if (repeatAttackAfter <= tempAttackTime)
            {
                transform.LookAt(Target);
                tempAttackTime = 0;
                StartCoroutine(Attack("Attack1"));
            }
        }
        else if (Dist <= AttackRange)
        {
            if (isMoving)
            {
                if (hasBat && !Once)
                {
                    Once = true;
                    StartCoroutine(EnableWeapon("Sword"));
                }
                    
                StopMoving();
            }
            
            tempAttackTime += Time.deltaTime;
            if (repeatAttackAfter <= tempAttackTime)
            {
                tempAttackTime = 0;
                // With canHit false the timer still resets, but no attack is started.
                if (canHit)
                {
                    if (canKick)
                    {
                        // Range with int arguments excludes the upper bound, so num is 0, 1 or 2:
                        // Attack1 one time in three, Attack2 two times in three.
                        int num = UnityEngine.Random.Range(0, 3);

                        
                        if (num == 0)
                        {
                            StartCoroutine(Attack("Attack1"));
                        }



                        else
                        {


                            StartCoroutine(Attack("Attack2"));
                        }
                    }
                    else
                    {
                        StartCoroutine(Attack("Attack1"));
                    }
                }


            }
        }


        else if (Dist <= AttackRange * 8 && Dist > AttackRange * 4 && hasShuriken && !Anim.GetBool("Sword"))
        {
            // This band can only match beyond 4 times AttackRange, because the melee band above
            // has already taken every distance up to AttackRange.
            if (isMoving)
                StopMoving();
            tempAttackTime += Time.deltaTime;
            if (repeatAttackAfter <= tempAttackTime)
            {
                transform.LookAt(Target);
                tempAttackTime = 0;
                StartCoroutine(Attack("Throw"));
            }
        }

        else if (Dist <= FollowRange && !isAttacking())
        {
            if (!isMoving)
            {
                agent.Resume();
                isMoving = true;
                // Bat carriers do not get the Walking bool here; only AxisY drives their movement.
                if (!Anim.GetBool("Sword"))
                {
                    Anim.SetBool("Walking", true);
                }
                Anim.SetFloat("AxisY", 1);
            }
            // The destination is refreshed every frame so the agent follows a moving target.
            agent.SetDestination(Target.position);
        }
        else
        {
            // Beyond FollowRange, or in the middle of an attack, the enemy halts.
            if (isMoving)
                StopMoving();
        }
    }

    /// <summary>
    /// Looks only at the current state of animator layer 0, using its tags.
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

    /// <summary>
    /// The guard makes repeated calls harmless.
    /// </summary>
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
    /// Holds the bool true for 0.1 s so the animator has time to take the transition, then clears
    /// it so the attack does not repeat.
    /// </summary>
    IEnumerator Attack(string AnimParameter)
    {
        
        Anim.SetBool(AnimParameter, true); //set the AnimParameter
        yield return new WaitForSeconds(0.1f);
        Anim.SetBool(AnimParameter, false); //reset the AnimParameter


    }

    /// <summary>
    /// Any trigger is compared against every waypoint's collider. A match at index i moves the
    /// target to i+1; with 3 waypoints, reaching index 2 wraps back to 0.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (!isDone && canRoam)
        {
            for (int i= 0; i<Waypoints.Length; i++)
            {
                Collider waypoint = Waypoints[i].GetComponent<Collider>();
                if (waypoint == col)
                {
                    isDone = true;
                    StartCoroutine(waitToReactive(col, 3));
                    if (i == Waypoints.Length - 1)
                    {
                        currentPoint = 0;
                    }
                    else
                    {
                        currentPoint = i+1;
                    }
                    followTarget = Waypoints[currentPoint];
                }
            }


           

            
        }
    }

    IEnumerator waitToReactive(Collider c, float time)
    {
        yield return new WaitForSeconds(time);
        isDone = false;
    }

    /// <summary>
    /// Because this method exists, Unity does not apply root motion to the transform itself; the
    /// agent moves the body at the speed the animation reports. While roaming the speed is always
    /// copied, and otherwise only while moving in a Walking or MoveTree-tagged state.
    /// </summary>
    void OnAnimatorMove()
    {
        if (canRoam)
        {
            agent.speed = Anim.velocity.magnitude;
        }
        else
        {
            if (Anim.GetBool("Walking") && isMoving || Anim.GetCurrentAnimatorStateInfo(0).IsTag("MoveTree") && isMoving)
            {
                agent.speed = Anim.velocity.magnitude;
            }        
        }
    }
}
