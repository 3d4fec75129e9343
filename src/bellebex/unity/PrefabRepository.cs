using UnityEngine;

namespace bellebex.unity
{
    /// <summary>
    /// The scene's prefabs that scripts instantiate at run time (the flyover camera system and the
    /// point of interest markers).
    /// </summary>
    public class PrefabRepository : SceneSingleton<PrefabRepository>
    {
        public FlyoverHost FlyoverPrefab;
        public GameObject LookTargetPrefab;
        public GameObject PointOfInterestPrefab;
    }
}
