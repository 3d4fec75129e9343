using UnityEngine;

namespace bellebex.ui
{
    /// <summary>
    /// Shows the chase (playoff) tabs of a panel only in chase mode.
    /// </summary>
    public class ChaseTabsEnabler : MonoBehaviour
    {
        public GameObject[] ChaseTabs;

        public void SetChase(bool isChase)
        {
            foreach (GameObject tab in ChaseTabs)
            {
                tab.SetActive(isChase);
            }
        }
    }
}
