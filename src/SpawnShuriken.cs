using UnityEngine;
//spawn shuriken from enemy or player to throw from diffrent positions
public class SpawnShuriken : MonoBehaviour
{
    public Transform ShurikenSpawnPos;
    public Transform ShurikenSpawnPos1;
    public Transform ShurikenSpawnPos2;
    public Transform ShurikenPrefab;
    //Enemy Target
    public Transform Enemy;
    //bullet object if this is a gun
    [Header("Gun")]
    public Transform BulletSpawnPos;
    public GameObject BulletPrefab;
    public float BulletForce = 20;
    //start spawning from animation events
    //also set the right positions in child objects of this script
    public void StartShuriken()
    {
        if (Enemy)
        {
            transform.LookAt(Enemy);
        }

        SpawnNow(ShurikenSpawnPos);
        if (tag == "Player")
        {
            // The player throws three shurikens only when the PlayerPrefs key BuyBtn4 is 1. An
            // enemy throws three when ShurikenSpawnPos1 is set, and ShurikenSpawnPos2 must be set
            // as well.
            if (PlayerPrefs.GetInt("BuyBtn4", 0) == 1)
            {
                SpawnNow(ShurikenSpawnPos1);
                SpawnNow(ShurikenSpawnPos2);

            }
        }
        else if (ShurikenSpawnPos1)
        {
            SpawnNow(ShurikenSpawnPos1);
            SpawnNow(ShurikenSpawnPos2);
        }


    }
    void SpawnNow(Transform pos)
    {
        GameObject gm = Instantiate(ShurikenPrefab.gameObject, pos.position, pos.rotation) as GameObject;
        gm.SetActive(true);

        // The impulse goes along the spawn point's forward axis. A shuriken is removed 1.5 seconds
        // after spawning.
        gm.GetComponent<Rigidbody>().AddForce(pos.forward * BulletForce, ForceMode.Impulse);
        Destroy(gm, 1.5f);
    }
    public void StartBullet()
    {
        GameObject gm = Instantiate(BulletPrefab, BulletSpawnPos.position, BulletSpawnPos.rotation) as GameObject;
        gm.transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
        gm.SetActive(true);
        // The force follows the bullet's forward, which the LookAt above turned toward the player.
        gm.GetComponent<Rigidbody>().AddForce( gm.transform.forward * BulletForce, ForceMode.Impulse);
        Destroy(gm, 3f);
    }

}
