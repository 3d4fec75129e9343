using UnityEngine;

namespace bellebex.ui
{
    /// <summary>
    /// The join button of the live race; PressEnabled holds whether it may be pressed.
    /// </summary>
    public class JoinButtonController : MonoBehaviour
    {
        public bool PressEnabled { get; set; }
    }
}
