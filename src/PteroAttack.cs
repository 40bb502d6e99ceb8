/*
 * Moves a flying or ground creature between the player and a point near secondPos, attacking when
 * it reaches the player. currentDest is a transform that is parented to the player while it is the
 * target, so it follows the player, and detached while it is the side point. Within about seven
 * units of range it can slow time to 0.15, which then recovers gradually. It stops when its
 * HealthScriptCroc reports dead, when the player dies, or while the player is beyond maxRange.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PteroAttack : MonoBehaviour {

	public Transform target;
	public Transform secondPos;
	public GameObject description;
	public Transform currentDest;
	public float range = 5f;
	public float againFollowRange = 20f;
	public float maxRange = 100f;
	public bool isSLowMo = false;
	public bool isFlying = true;

	float dist;
	float playerDist;
	Animator anim;
	bool isDestinationFound = false;
	bool slowMoStart = false;
	float soundTime = 1.5f;
	HealthScriptCroc HS;
	FPSPlayer FPSP;
	bool isAttacking = false;
	bool isPlayer = true;

	void Start(){
		isAttacking = true;
		anim = GetComponent<Animator>();
		// currentDest starts on the player, so the first approach is an attack run.
		currentDest.position = target.position;
		currentDest.parent = target;
		HS = GetComponent<HealthScriptCroc>();
		FPSP = target.root.GetComponent<FPSPlayer>();
	}

	void Update(){

		// Restores normal speed once, in case slow motion was active when either side died, then
		// stops updating so later pauses and slow motion hold.
		if(HS.dead || FPSP.playerDie)
		{
			Time.timeScale = 1;
			enabled = false;
			if(isFlying)
			{
				anim.SetBool("Fly",false);
			}
			return;
		}

		SetSound();

		if(isFlying)
		{
			anim.SetBool ("Attack", false);
			anim.SetBool("Fly",true);
		}

		if(CheckPlayerDistanceRange())
		{
			return;
		}

		dist = Vector3.Distance(transform.position, currentDest.position);

		// Moving farther away than againFollowRange allows a new destination to be picked the next
		// time it arrives.
		if(dist > againFollowRange)
		{
			isDestinationFound = false;
			slowMoStart = false;
		}

		if(dist > range)
		{
			// With range 5 and dist 11.5 this gives 6.5, which floors to 6, so slow motion starts.
			float SlowMoCalc = dist - range;

			if(Mathf.Floor(SlowMoCalc) < 7 && isSLowMo && Time.timeScale >= 1 && currentDest.position == target.position)
			{
				Time.timeScale = 0.15f;

				if(description)
				{
					SetDescription(true);
				}
			}

			MoveTowardsDestination();
		}
		else if(dist <= range && !isDestinationFound)
		{
			if(isFlying)
			{
				// isAttacking flips on each arrival, so damage of 5 is dealt on every other
				// arrival, starting with the first.
				if(isAttacking)
				{
					anim.SetBool ("Attack", true);
					if(target.GetComponent<FPSPlayer>())
					{
						target.GetComponent<FPSPlayer>().ApplyDamage(5f , transform , false );
					}

					if(target.GetComponent<LeanColliderDamage>())
					{
						target.GetComponent<LeanColliderDamage>().ApplyDamage ( 5f );
					}
                    isAttacking = false;
				}
				else if(!isAttacking)
				{
					isAttacking = true;
				}
			}
			currentDest.position = GetCurrentDestination();

			if (currentDest.position == target.position) {
				currentDest.parent = target;
			}
			else{
				currentDest.parent = null;
			}

			if(Time.timeScale < 1 && isSLowMo)
			{
				Time.timeScale = 1;
			}

			isDestinationFound = true;
			slowMoStart = true;
		}

		if(isSLowMo && Time.timeScale < 1)
		{
			CreateSlowMoEffect();
		}

	}

	void MoveTowardsDestination(){
		// Random.Range on ints excludes the upper bound, so a flyer moves at 1 to 4 units per
		// second and a ground creature at 5 to 9. The speed is drawn again every frame.
		int Speed = isFlying ? Random.Range(1,5) : Random.Range(5,10);
		transform.position = Vector3.MoveTowards(transform.position, currentDest.position, Speed * Time.deltaTime);
		transform.LookAt(currentDest);
	}

	Vector3 GetCurrentDestination(){

		// isPlayer starts true, so the first pick is the side point. For example, a flyer that
		// draws 6 goes to secondPos plus (18, 6, -12).
		isPlayer = !isPlayer;
		int Speed = isFlying ? Random.Range(5,10) : Random.Range(1,4);
		Vector3 pos = isPlayer ? target.position : secondPos.position + new Vector3(Speed *3, Speed, -Speed *2);
		return pos;
	}

	void CreateSlowMoEffect(){

		if (Time.timeScale <= 0) {
			return;
		}
		
		// The step uses scaled deltaTime, so the rise from 0.15 back to 1 is slower than 0.15 per
		// real second.
		Time.timeScale = Mathf.MoveTowards (Time.timeScale, 1, 0.15f * Time.deltaTime); 
	}

	bool CheckPlayerDistanceRange(){
		playerDist = Vector3.Distance(transform.position, target.position);
		return playerDist > maxRange ? true : false;
	}

	void SetSound () {
		soundTime -= Time.deltaTime;

		// The first sound plays after 1.5 seconds, and later sounds play at least 4 seconds apart,
		// only when the clip is not already playing.
		if(!GetComponent<AudioSource>().isPlaying && soundTime <=0)
		{
			GetComponent<AudioSource>().Play();
			soundTime = 4f;
		}
	}

	public void SetDescription(bool toggle)
	{
		description.SetActive(toggle);
		description.GetComponentInChildren<Text>(true).text = "Attack Now!!.";
		if(toggle)
		{
			StartCoroutine(WaitForInformation());
		}
	}
	
	IEnumerator WaitForInformation()
	{
		// WaitForSeconds counts scaled time, so under slow motion the label stays up longer in
		// real time.
		yield return new WaitForSeconds(1f);
		SetDescription(false);
	}
}
