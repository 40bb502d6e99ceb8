/*
 * Sets Material1 on this object's mesh or skinned mesh renderer at start. While startGlow is set,
 * it blends the first material instance between Material1 and Material2 every frame.
 */
using UnityEngine;

public class MaterialFading : MonoBehaviour
{
    public float duration = 2f;
    public Material Material1;
    public Material Material2;
    private MeshRenderer rend;
    SkinnedMeshRenderer skinRend;
    public bool startGlow;
    public bool isSkinned;
    // Start is called before the first frame update
    void Start()
    {
        if (!isSkinned)
        {
            rend = GetComponent<MeshRenderer>();
            rend.material = Material1;
        }

        else
        {
            skinRend = GetComponent<SkinnedMeshRenderer>();
            skinRend.material = Material1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!startGlow) return;

        // PingPong gives a 0-to-1-to-0 cycle: with duration 2, time 1 gives 0.5, time 2 gives 1
        // and time 3 gives 0.5.
        float lerp = Mathf.PingPong(Time.time, duration) / duration;
        if (!isSkinned)
        {
            rend.materials[0].Lerp(Material1, Material2, lerp);
        }

        else
        {
            skinRend.materials[0].Lerp(Material1, Material2, lerp);
        }
    }


}
