// Stand-in for the Invector third-person controller kit: only the state the scripts read, which
// the host sets as the player's input would.
using UnityEngine;

namespace Invector.CharacterController
{
    public class vTopDownController : MonoBehaviour
    {
        public bool crouch;
        public GameObject Enemy;
        public Transform RefPos;
    }
}

/// <summary>The melee manager: applyDamage is on while an attack's hit window is open.</summary>
public class vMeleeManager : MonoBehaviour
{
    public bool applyDamage;
}
