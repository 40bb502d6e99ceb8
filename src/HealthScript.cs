/*
 * Health for both the player and the enemies. Damage comes from the player's hand and weapon
 * colliders in OnTriggerEnter, or through ApplyDamage messages sent by other scripts. Health is
 * shown either on a Slider running from 100 down to 0 or as the y scale of healthBar. An enemy's
 * death lowers the static EnemyCount, and at zero the level's EndPoint is enabled or the
 * completion screen is shown. The stealth takedown goes through SpecialAttackStart and then
 * SpecialAttackDead instead of ApplyDamage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HealthScript : MonoBehaviour
{
    //number of enemies left in the level
    public static int EnemyCount;
    //if there is player attach to this script
    public bool isPlayer;
    //if player or enemy is dead ot not
    public bool isDead;
    //animator
    Animator Anim;
    //halth bar
    public Slider HealthSlider;
    //decrease in health bar value
    public float HealthDecreaseFactor = 1f;
    public GameObject healthBar;
    public GameObject EndPoint;
    GameObject player;
    public AudioClip[] hitSounds;
    public GameObject bloodObj;
    void Start()
    {
        // Adds the AudioSource that HitSound plays through.
        gameObject.AddComponent<AudioSource>();
        // OnTriggerEnter reads vMeleeManager from this object, so a Player-tagged object must
        // exist when this script starts.
        player = GameObject.FindGameObjectWithTag("Player");
        Anim = GetComponent<Animator>();
        if (HealthSlider)
        {
            HealthSlider.maxValue = 100f;
            HealthSlider.value = 100f;
        }
    }


    void OnTriggerEnter(Collider other)
    {
        //if hit by the player then apply damage
        if (other.gameObject.tag.Equals("PlayerHand") && player.GetComponent<vMeleeManager>().applyDamage)
        {
            // Hand hits deal 20 and weapon hits 10, and both are then multiplied by
            // HealthDecreaseFactor.
            ApplyDamage(20f);
        }
        else if (other.gameObject.tag.Equals("Weapon") && player.GetComponent<vMeleeManager>().applyDamage)
        {
            ApplyDamage(10f);
        }


    }
    
    void CallFail()
    {
        print("Level Fail");
        // Slows time to 0.7 before showing the result screen.
        Time.timeScale = 0.7f;
        StartCoroutine(FindObjectOfType<UIManager>().ShowLevelFail());
    }
    void CallComplete()
    {
        print("Level Complete");
        Time.timeScale = 0.7f;
        StartCoroutine(FindObjectOfType<UIManager>().ShowLevelSuccess());
    }

    public void EnableAI()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject e in enemies)
        {
            // Every Enemy-tagged object needs an EnemyAiScript and a child named Canvas. canRoam
            // is cleared because roaming blocks chasing in EnemyAiScript.
            e.GetComponent<EnemyAiScript>().canFollow = true;
            e.GetComponent<EnemyAiScript>().canRoam = false;
            e.transform.FindChild("Canvas").gameObject.SetActive(true);
            print("Enable Ai");
        }
    }

    public void ApplyDamage(float Intensity)
    {
        // A dead player or enemy takes no more hits, so its death is counted once.
        if (isDead) return;
        PlayHitAnimation();
        if (HealthSlider)
        {
            // With a factor of 1, a 20-point hit takes five hits to go from 100 to 0.
            HealthSlider.value -= Intensity * HealthDecreaseFactor;
            //if the healthbar value decreases to 0 then destroy the player
            if (HealthSlider.value <= 0)
            {
                isDead = true;
                Anim.SetBool("Dead", true);
                if (isPlayer)
                {
                    CallFail();
                }
                else
                {
                    // On an enemy's death its ShurikenDetection child is turned off if it exists,
                    // and its collider and slider are hidden.
                    if (transform.FindChild("ShurikenDetection"))
                    {
                        transform.FindChild("ShurikenDetection").gameObject.SetActive(false);
                    }
                    EnemyCount--;
                    GetComponent<Collider>().enabled = false;
                    HealthSlider.gameObject.SetActive(false);
                    Destroy(gameObject, 6f);
                }
            }
        }
        else if (healthBar)
        { 
            // Damage is a fraction of the scale: a 20 hit with a factor of 1 removes 0.2, so a bar
            // scaled to 1 lasts five hits.
            if (healthBar.transform.localScale.y - Intensity * HealthDecreaseFactor / 100 <= 0)
            {
                healthBar.transform.localScale = new Vector3(healthBar.transform.localScale.x, 0, healthBar.transform.localScale.z);
                isDead = true;
                 EnemyCount--;
                // Kept past the Level1 end point's 4.5 second wait, which runs on this object.
                Destroy(gameObject, 6f);
            }
            else if (healthBar.transform.localScale.y - Intensity * HealthDecreaseFactor / 100 > 0)
            {
                healthBar.transform.localScale = new Vector3(healthBar.transform.localScale.x, healthBar.transform.localScale.y - (Intensity * HealthDecreaseFactor / 100), healthBar.transform.localScale.z);
                
            }

        }

        // This check runs after every hit taken alive, the player's hits included.
        if (EnemyCount <= 0)
        {
            if (EndPoint)
            {
                // Enabling the end point goes through the wait coroutine, which delays it by at
                // least 0.5 s.
                StartCoroutine(wait());
            }
            else
            {
               
                CallComplete();
              
            }

        }


    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.5f);
        // In Level1 the end point is moved to where the last enemy died, and appears 4 s later.
        if (Application.loadedLevelName == "Level1")
        {
            EndPoint.transform.position = transform.position; 
            
            yield return new WaitForSeconds(4f);
        }
       
        
        EndPoint.SetActive(true);
        
    }
    void SetScaleOfBar()
    {

    }

    #region HITANIMATION

    /// <summary>
    /// Calling PlayHit Animation wen the object is attacked
    /// </summary>
    public void PlayHitAnimation()
    {
        //trigger the stagger animation if available
        Anim.SetBool("GetHit", true);
        HitSound();
        BloodEffect();
        // Started by name; 0.7 s later the GetHit bool is cleared.
        StartCoroutine("DisableHitAnimation");
    }

    void BloodEffect()
    {
        // Blood appears 0.5 units above the object and is removed after 2 s.
        GameObject _blood  = Instantiate(bloodObj, transform.position + new Vector3(0, 0.5f, 0), transform.rotation) as GameObject;
        Destroy(_blood, 2);
    }
    void HitSound()
    {
        AudioSource aud = GetComponent<AudioSource>();
        // Picks any clip in the array; the array must hold at least one clip.
        aud.clip = hitSounds[Random.Range(0, hitSounds.Length)];
        aud.Play();
    }
    IEnumerator DisableHitAnimation()
    {
        //wait for the desired timing if then set OFF the hit Animation
        yield return new WaitForSeconds(0.7f);
        Anim.SetBool("GetHit", false);
    }
    #endregion
    IEnumerator waitForComplete()
    {
        yield return new WaitForSeconds(10);
        CallComplete();
    }

    GameObject joystick;
    /// <summary>
    /// Setting isDead makes ApplyDamage ignore later hits. The enemy's AI is switched off and the
    /// Joystick object is hidden during the takedown.
    /// </summary>
    public void SpecialAttackStart()
    {
        joystick = GameObject.Find("Joystick").gameObject;
        joystick.SetActive(false);
        GetComponent<EnemyAiScript>().enabled = false;
        isDead = true;
    }
    /// <summary>
    /// Must come after SpecialAttackStart, which stores the joystick to show again. It lowers
    /// EnemyCount just once.
    /// </summary>
    public void SpecialAttackDead()
    {

        joystick.SetActive(true);
        print( "StealthDone " + EnemyCount );
        HealthSlider.gameObject.SetActive(false);
        EnemyCount--;
        if (EnemyCount <= 0)
        {
            if (EndPoint)
            {
                // Unlike ApplyDamage, this enables the end point right away, with no wait.
                EndPoint.SetActive(true);

            }
            else
            {

                CallComplete();

            }

        }
        Destroy(gameObject, 5f);
    }
}
