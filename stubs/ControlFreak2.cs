// Stand-in for the Control Freak 2 touch controls kit: a touch button's sprite.
using UnityEngine;

namespace ControlFreak2
{
    public class TouchButtonSpriteAnimator : MonoBehaviour
    {
        public Sprite sprite;

        /// <summary>Shows that sprite on the button.</summary>
        public void SetSprite(Sprite sprite) { this.sprite = sprite; }
    }
}
