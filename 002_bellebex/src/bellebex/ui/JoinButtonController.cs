using UnityEngine;

namespace bellebex.ui
{
    /// <summary>
    /// The join button of the live race; presses count only while PressEnabled is set.
    /// </summary>
    public class JoinButtonController : MonoBehaviour
    {
        public bool PressEnabled { get; set; }
    }
}
