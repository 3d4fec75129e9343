using UnityEngine;

using bellebex.raceview;

namespace BelleBex.NGui
{
    /// <summary>
    /// Base of the live race widgets. Keeps the race, feed and subscription status read from the
    /// RaceStateMachine, RaceFeedConnectionStatus and Bling, and calls UpdateWidgetState once on Init
    /// and again whenever UpdateStatus sees one of them change.
    /// </summary>
    public abstract class RVWidget : MonoBehaviour
    {
        public enum SSStatus
        {
            NOT_SUBSCRIBED,
            DEMO_REMAINING,
            SUBSCRIBED
        }

        private bool initialized;

        public RaceStateMachine.RaceState WidgetRaceStatus { get; private set; }
        public FSStatus WidgetFeedStatus { get; private set; }
        public SSStatus WidgetSubStatus { get; private set; }

        public void Init()
        {
            ReadStatus();
            initialized = true;
            if (isRaceEnabled(WidgetRaceStatus))
            {
                OnRaceReady();
            }
            UpdateWidgetState();
        }

        /// <summary>
        /// Rereads the status; does nothing before Init.
        /// </summary>
        public void UpdateStatus()
        {
            if (!initialized)
            {
                return;
            }
            RaceStateMachine.RaceState oldRace = WidgetRaceStatus;
            FSStatus oldFeed = WidgetFeedStatus;
            SSStatus oldSub = WidgetSubStatus;
            ReadStatus();
            if (oldRace != WidgetRaceStatus || oldFeed != WidgetFeedStatus || oldSub != WidgetSubStatus)
            {
                if (!isRaceEnabled(oldRace) && isRaceEnabled(WidgetRaceStatus))
                {
                    OnRaceReady();
                }
                UpdateWidgetState();
            }
        }

        private void ReadStatus()
        {
            RaceStateMachine stateMachine = RaceStateMachine.Instance;
            WidgetRaceStatus = stateMachine != null ? stateMachine.State : RaceStateMachine.RaceState.NONE;
            WidgetFeedStatus = RaceFeedConnectionStatus.IsReceivingData ? FSStatus.AVAILABLE : FSStatus.UNAVAILABLE;
            if (Bling.Instance.HasSubscription)
            {
                WidgetSubStatus = SSStatus.SUBSCRIBED;
            }
            else
            {
                WidgetSubStatus = Bling.Instance.DemoTimeRemaining > 0 ? SSStatus.DEMO_REMAINING : SSStatus.NOT_SUBSCRIBED;
            }
        }

        public bool isRaceEnabled(RaceStateMachine.RaceState raceStatus)
        {
            return raceStatus == RaceStateMachine.RaceState.RACE;
        }

        public bool isSubscribedOrDemoRemaining(SSStatus subStatus)
        {
            return subStatus != SSStatus.NOT_SUBSCRIBED;
        }

        /// <summary>
        /// During a race only subscribers (or demo time) get the feature; outside a race it is free.
        /// </summary>
        public bool isSubRaceFreeOther(RaceStateMachine.RaceState raceStatus, SSStatus subStatus)
        {
            return !isRaceEnabled(raceStatus) || isSubscribedOrDemoRemaining(subStatus);
        }

        protected abstract void OnRaceReady();

        protected abstract void UpdateWidgetState();
    }
}
