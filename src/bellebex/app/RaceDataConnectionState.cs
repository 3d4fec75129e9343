using UnityEngine;

using BelleBex.Config;
using BelleBex.Data;
using BelleBex.Simulation;

namespace bellebex.app
{
    /// <summary>
    /// The live race connection: builds the DataStream, the DataManager on the settings' feed and
    /// the Race on that stream, pumps them every frame, passes focus changes on and shuts the
    /// connection down when destroyed.
    /// </summary>
    public class RaceDataConnectionState : MonoBehaviour
    {
        private DataStream _dataStream;

        public DataManager dataManager { get; private set; }

        public Race race { get; private set; }

        /// <summary>
        /// True while the feed socket is running.
        /// </summary>
        public bool IsConnected { get { return dataManager != null && dataManager.IsConnectionAlive(); } }

        private void Awake()
        {
            _dataStream = new DataStream();
            race = new Race(_dataStream, RVConfig.Instance.Feed);
            dataManager = new DataManager(_dataStream);
        }

        private void Update()
        {
            dataManager.Update();
            race.Update();
        }

        private void OnApplicationFocus(bool focus)
        {
            if (dataManager != null)
            {
                dataManager.OnApplicationFocus(focus);
            }
        }

        private void OnDestroy()
        {
            if (dataManager != null)
            {
                dataManager.Shutdown();
            }
            if (race != null)
            {
                race.Shutdown();
            }
        }
    }
}
