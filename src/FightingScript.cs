/*
 * Drives an enemy that holds an idle pose until it is provoked, then chases the player with a
 * NavMeshAgent and attacks within range. Hits from the player's hand or a weapon lower its health,
 * spawn blood, play a sound and shrink the health bar. At zero health it becomes a ragdoll,
 * disables its agent, animator and this script, and counts toward the game manager's kill total.
 * It can instead walk to another target, wait six seconds, then walk back to a marker made at its
 * start position.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using Invector.CharacterController;

public class FightingScript : MonoBehaviour
{

	public float health = 100.0f;
	private Animator anim;
	private NavMeshAgent agent;
	public float weaponDamageToPlayer;


	[HideInInspector]
	public bool die;

	public AudioClip[] hitSounds;
	public Transform player;
	public Transform otherTarget;

	public GameObject healthBar;
	public GameObject gameManager;
	public GameObject bloodObj;
	public float damage = 8f;
	/// <summary>
	/// Closer than range the enemy stops and attacks; between range and maxRange it chases.
	/// </summary>
	public float range = 1.3f;
	public float maxRange = 10.0f;
	public bool isBoss;
	public bool canPatrol;
	public bool canReachToOtherTarget;

	/// <summary>
	/// When set, a player who stands in the chase band without crouching starts the attack.
	/// </summary>
	public bool canCheckCrouch = false;

	public bool startAttack;

	/// <summary>
	/// Animator bool for the idle pose, set at Start when not empty and cleared once the enemy
	/// runs, attacks or points.
	/// </summary>
	public string animName = string.Empty;

	public GameObject objectToOpen;
	public GameObject objectToClose;

	float startHealth;

	public float handDamageToPlayer = 2f;
	PlayerHealth pHController;
	vTopDownController pController;


	[HideInInspector]
	GameObject currentPos;
	bool isReturned = false;
	bool isInitialAnimFalse = false;

	void Start()
	{
		anim = GetComponent<Animator>();
		agent = GetComponent<NavMeshAgent>();
		SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), false);
		startHealth = health;
		pHController = player.GetComponent<PlayerHealth>();
		pController = player.GetComponent<vTopDownController>();

		if (!string.IsNullOrEmpty(animName))
		{
			anim.SetBool(animName, true);
		}
		currentPos = new GameObject();
		currentPos.transform.position = this.gameObject.transform.position;

		healthBar = transform.FindChild("HealthBg").GetChild(0).gameObject;
	}

	void CalculateDamageBasedOnLevel()
	{
		int level = gameManager.GetComponent<ScriptManager>().level;
		handDamageToPlayer = handDamageToPlayer + (level / 2);
	}


	/// <summary>
	/// Lets SetFollow and the other-target branch change animator bools once per state change
	/// instead of every frame.
	/// </summary>
	bool isAnimSet = false;
	void Update()
	{
		float distance = Vector3.Distance(transform.position, player.position);

		// Start the attack if the player is in sight and not crouching.
		if (((distance > range && distance < maxRange) && canCheckCrouch))
		{
			CheckPlayerCrouch();
		}

		// If player available start attack and reach to player
		if (player && startAttack)
		{
			if (!agent.enabled)
			{
				agent.enabled = true;
			}

			// If either side is dead, the agent halts and the attack and run bools are cleared.
			if (!pHController.die && !die)
			{
				SetFollow(distance);
			}
			else
			{
				agent.Stop();
				anim.SetBool("attack", false);
				anim.SetBool("run", false);
			}
		}
		else if (otherTarget != null && canReachToOtherTarget)
		{
			// Within 1 unit the target counts as reached.
			if (Vector3.Distance(transform.position, otherTarget.position) > 1f)
			{
				if (!agent.enabled)
				{
					agent.enabled = true;
				}

				if (!isAnimSet)
				{
					anim.SetBool(animName, false);
					anim.SetBool("run", true);
					isAnimSet = true;
				}
				agent.Resume();
				agent.SetDestination(otherTarget.position);
			}
			else
			{
				if (isAnimSet)
				{
					anim.SetBool("run", false);
					isAnimSet = false;
				}

				agent.Stop();
				canReachToOtherTarget = false;
				// On the first arrival the enemy waits six seconds and heads back to spawn; on
				// arriving back, isReturned is set, so it resumes the idle pose and stays.
				if (!isReturned)
				{
					StartCoroutine(ReturnToOrigPos());
				}
				else
				{
					anim.SetBool(animName, true);
					canReachToOtherTarget = false;
				}
			}
		}

		// Each living enemy also eases a slowed time scale back toward 1 every frame.
		IncreaseTimeScale();
	}

	void CheckRayCastHit()
	{
	}


	void CheckPlayerCrouch()
	{
		if (pController.crouch == false)
		{
			startAttack = true;
		}
	}


	IEnumerator ReturnToOrigPos()
	{
		yield return new WaitForSeconds(6f);
		canReachToOtherTarget = true;
		isReturned = true;
		otherTarget = currentPos.transform;
	}

	void SetFollow(float dist)
	{
		// With the defaults, a distance of 0.8 attacks and 5 chases; exactly 1.3 or 10 matches
		// neither branch, so the agent keeps its last state.
		if (dist < range)
		{
			agent.Stop();
			transform.LookAt(player);
			if (!anim.GetBool("attack"))
			{
				ToggleAttack(true);
				// Cleared so the next chase sets Walk again.
				isAnimSet = false;
			}
		}
		else if (dist > range && dist < maxRange)
		{
			transform.LookAt(player);
			agent.SetDestination(player.position);
			agent.Resume();
			print("aya");
			if (!isAnimSet)
			{
				ToggleAttack(false);
				isAnimSet = true;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Hand hits count only while the player's melee manager has applyDamage set; weapon hits
		// deal 5 more, 13 with the default damage. Any hit starts the attack.
		if (other.gameObject.tag.Equals("PlayerHand") && player.GetComponent<vMeleeManager>().applyDamage)
		{
			ApplyDamage(damage);
			startAttack = true;
		}
		else if (other.gameObject.tag.Equals("Weapon"))
		{
			print(other.gameObject);
			ApplyDamage(damage + 5);
			startAttack = true;

		}
		else if (other.name.Equals("Seat"))
		{
			anim.applyRootMotion = false;
			transform.position = other.transform.position;
			anim.SetBool("Walk", false);
		}

	}

	void ToggleAttack(bool isAttack)
	{
		anim.SetBool("attack", isAttack);
		anim.SetBool("Walk", !isAttack);
		anim.SetBool(animName, false);
	}

	/// <summary>
	/// With 100 starting health and 8 damage, health drops to 92 and the bar's x scale becomes
	/// 0.92; health is clamped at 0 so the bar never goes negative.
	/// </summary>
	void ApplyDamage(float damage)
	{
		health = health - (damage);
		BloodEffect();
		HitSound();
		if (health <= 0)
		{
			health = 0;
			Die();
		}
		else
		{
			anim.SetTrigger("attacked");
		}
		healthBar.transform.localScale = new Vector3(health / startHealth, 1, 1.5f);
	}

	public void Die()
	{
		// The die flag makes sure the kill is counted and the ragdoll switched only once.
		if (die == false)
		{
			
			// On level 4, this enemy's death also alerts the police.
			if(gameManager.GetComponent<ScriptManager>().level.Equals(4))
			{
				GetComponent<AlertPoliceOnPrionerDie>().AlertPolice();
			}
			print("gaya");
			SetDieScene();
			SwitchRagdoll(transform.GetComponentsInChildren<Rigidbody>(), transform.GetComponentsInChildren<Collider>(), true);
			CheckLastKilled();
			die = true;
			healthBar.transform.parent.gameObject.SetActive(false);

			if (objectToOpen)
			{
				objectToOpen.SetActive(true);
			}

			if (objectToClose)
			{
				objectToClose.SetActive(false);
			}
		}
	}

	void CheckLastKilled()
	{
		ScriptManager sManager = gameManager.GetComponent<ScriptManager>();
		sManager.killCount++;
		// The last required kill shows the player's Arrow child and drops time to 0.4 speed.
		if (sManager.killCount >= sManager.totalKillCount) 
		{
			player.FindChild ("Arrow").gameObject.SetActive (true);

			Time.timeScale = 0.4f;
			StartCoroutine(RecoverTimeScale());
		} 
	}

	void BloodEffect()
	{
		// Spawn the blood effect at the enemy's position and rotation.
		GameObject blood = (GameObject)Instantiate(bloodObj, transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation);
		Destroy(blood, 2f);
	}

	void HitSound()
	{
		AudioSource aud = GetComponent<AudioSource>();
		aud.clip = hitSounds[Random.Range(0, hitSounds.Length)];
		aud.Play();
	}


	/// <summary>
	/// True makes child rigidbodies dynamic and child colliders solid; false makes them kinematic
	/// triggers. The root rigidbody, colliders on this object and colliders named TriggerPoint are
	/// left alone.
	/// </summary>
	void SwitchRagdoll(Rigidbody[] rbs, Collider[] cols, bool onOff)
	{
		foreach (Rigidbody r in rbs)
		{
			if (r != GetComponent<Rigidbody>())
			{
				r.isKinematic = !onOff;
			}
		}
		foreach (Collider c in cols)
		{
			if ((c.gameObject != gameObject) && !c.name.Equals("TriggerPoint"))
			{
				c.isTrigger = !onOff;
			}
		}
	}
	/// <summary>
	/// Disabling this script stops Update, so the dead enemy no longer chases or restores time.
	/// </summary>
	void SetDieScene()
	{
		GetComponent<NavMeshAgent>().enabled = false;
		GetComponent<Animator>().enabled = false;
		if (GetComponent<BoxCollider>())
		{
			GetComponent<BoxCollider>().enabled = false;
		}

		if (GetComponent<SphereCollider>())
		{
			GetComponent<SphereCollider>().enabled = false;
		}

		if (GetComponent<FightingScript>())
		{
			GetComponent<FightingScript>().enabled = false;
		}
	}

	// The dead enemies' Update no longer runs, so the last kill brings time back here.
	IEnumerator RecoverTimeScale()
	{
		while (Time.timeScale < 1)
		{
			yield return null;
			IncreaseTimeScale();
		}
	}

	void IncreaseTimeScale()
	{
		// Does nothing while paused at 0 or already at full speed.
		if (Time.timeScale < 1 && Time.timeScale > 0)
			Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1, 0.08f * Time.deltaTime);
	}


	void OnAnimatorMove()
	{
		// In animator states tagged Moving, the agent's speed follows the animation's velocity, so
		// the animation sets the pace.
		if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Moving") == true)
			agent.speed = (anim.velocity.magnitude);
	}
}
