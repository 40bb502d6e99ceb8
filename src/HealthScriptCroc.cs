using UnityEngine;

/// <summary>
/// Enemy health used by HealthScriptCroc and read by PteroAttack; a kill counts toward
/// MyGamePlayManager.LevelEnemies only once.
/// </summary>
public class HealthScriptCroc : MonoBehaviour {
	
	public float health = 200;
	[HideInInspector]
	public bool dead;
	private Animator anim;
	private MyGamePlayManager GPM;
	public int HealthCount = 3;
	
	void Start () {
		anim = GetComponent<Animator>();
		GPM = FindObjectOfType<MyGamePlayManager>();
	}

	/// <summary>
	/// On a CROC object each call spends one HealthCount, and only the call that spends the last one
	/// goes on to kill it.
	/// </summary>
	public void Die () {
		if(gameObject.name.Contains("CROC"))
		{
			HealthCount--;
			if(HealthCount>0)
			{
				return;
			}
		}

		GetComponent<bl_MiniMapItem>().DestroyItem(true);

		if(dead) return;

		if(anim)
		{
			anim.SetBool("Fly", false);
			anim.SetTrigger("die");

			if(GetComponent<Rigidbody>())
			{
				GetComponent<Rigidbody>().useGravity = true;
				GetComponent<Rigidbody>().isKinematic = false;
			}
			// This must run before dead is set, because it only counts an enemy that is not yet
			// dead.
			CheckAllEnemiesKilled();
			dead = true;
		}
	}
	void CheckAllEnemiesKilled()
	{
		if(!dead)
		{
			GPM.LevelEnemies--;

			if(GPM.LevelEnemies<= 0)
			{
				GPM.EndPoint.gameObject.SetActive(true);
			}
		}
	}
}
