// Stand-in for the minimap kit: an item's icon on the minimap.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    public GameObject icon;

    /// <summary>Removes the item's icon from the minimap.</summary>
    public void DestroyItem(bool immediate)
    {
        if (icon) Destroy(icon);
    }
}
