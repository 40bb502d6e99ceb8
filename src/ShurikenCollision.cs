using UnityEngine;
//collision of shuriken to player,enemy and anywhere
public class ShurikenCollision : MonoBehaviour
{
    public bool isBullet;
    public float DamageIntesity = 20;
    void OnCollisionEnter(Collision col)
    {
        
        // Bullets hurt only the player, while shurikens hurt players and enemies. A projectile
        // that hits nothing is removed later by the spawner's timed Destroy.
        if (isBullet)
        {
            if (col.gameObject.tag == "Player" )
            {
                //give damage and destroy when player touched it
                col.transform.SendMessage("ApplyDamage", DamageIntesity, SendMessageOptions.DontRequireReceiver);
                Destroy(gameObject);
            }
        }
        else
        {
            if (col.gameObject.tag == "Player" || col.gameObject.tag == "Enemy")
            {
                //give damage and destroy when player touched it
                col.transform.SendMessage("ApplyDamage", DamageIntesity, SendMessageOptions.DontRequireReceiver);
                Destroy(gameObject);
            }
        }

    }

}
