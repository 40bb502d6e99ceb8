/*
 * Each time the object is enabled, waits RequiredTime seconds, then destroys it or deactivates it
 * so a later enable repeats this.
 */
using UnityEngine;
using System.Collections;

public class DisableMeAfterTime : MonoBehaviour
{
    public bool DestroyMe;
    public float RequiredTime = 4f;

    void OnEnable()
    {
        StartCoroutine(WaitForIt());
    }

    IEnumerator WaitForIt()
    {
        yield return new WaitForSeconds(RequiredTime);

        if (DestroyMe == true)
            Destroy(gameObject);
        else
            gameObject.SetActive(false);
    }
}
