/*
 * Handles a hunted animal's death: it plays the death animation, stops its spline movement and
 * removes its minimap marker. It also lowers the manager's enemy count, and reaching zero reveals
 * the level end point.
 */
using UnityEngine;
using SWS;

public class HuntingAnimals : MonoBehaviour {

	public Transform Player;
	public float minDistance = 20;
	private Animator Anim;
	private splineMove spm;
	private MyGamePlayManager GPM;

	void Start () {
		GPM = FindObjectOfType<MyGamePlayManager>();
		Anim = GetComponent<Animator>();
		spm = GetComponent<splineMove>();
	}
	void Update () {
	
	}

	public void Die () {
		Anim.SetTrigger("Death");
		gameObject.layer = 0;
		Destroy(GetComponent<Rigidbody>());
		GPM.LevelEnemies--;
		if(GPM.LevelEnemies<= 0)
		{
			GPM.EndPoint.gameObject.SetActive(true);
		}
		spm.Stop();
		GetComponent<bl_MiniMapItem>().DestroyItem(true);
	}
}
