/*
 * Runs a sliding banner carousel. Awake fills a list with the configured ad banners and two stat
 * panels, and puts each one under a grid layout. While the component is enabled,
 * checkListAndStartCycle runs on a timer and on race-feed, race-state and subscription events. It
 * switches items on or off according to their subscription and feed requirements. loadCurrentItem
 * runs every BannerAdDelay seconds, moving to the next enabled item and sliding the content by
 * whole cell widths. A small extension method starts a coroutine wrapped in a typed proxy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using BelleBex.Config;
using bellebex.raceview;
using bellebex.unity;
using System.Collections;
using BelleBex.Util;

public static class MonoBehaviorExt {
 /// <summary>
 /// Wraps the enumerator in proxy.InternalRoutine, starts that on obj, and stores Unity's handle in
 /// proxy.coroutine before returning the proxy.
 /// </summary>
 public static Coroutine<T> StartCoroutine<T>(
  this MonoBehaviour obj
  , IEnumerator coroutine) {
  var proxy = new Coroutine<T>();
  proxy.coroutine = obj.StartCoroutine(proxy.InternalRoutine(coroutine));
  return proxy;
 }
}

public class BannerCarouselManager : MonoBehaviour {
    private List<BannerCarouselItem> bannerItems;
    /// <summary>
    /// Starts at -1 so the first call to advanceCurrentIndex lands on index 0.
    /// </summary>
    private int currentItemIndex;
    public GridLayoutGroup contentLayout;
    private RectTransform contentRectTransform;
    public BannerCarouselItem PreviousItem { get; private set;}
    public BannerCarouselItem CurrentItem { get; private set; }

    /// <summary>
    /// Set once the loadCurrentItem repeat has been started. OnEnable resets it because OnDisable
    /// cancels every pending invoke.
    /// </summary>
    private bool hasStarted;

    private void Awake() {
        currentItemIndex = -1;
        bannerItems = new List<BannerCarouselItem>();

        // If no ads are configured, the list holds only the two stat panels.
        if (RVConfig.Instance.BannerAds != null) {
            foreach (BannerAdInfo a in RVConfig.Instance.BannerAds) {
                addBannerItem(a);
            }
        }        

        addBannerItem(TimeTrialStatsController.Create());
		addBannerItem(LeaderStatsBehaviour.Create());
        contentRectTransform = contentLayout.GetComponent<RectTransform>();
    }

    /// <summary>
    /// These event handlers ignore their arguments and only run the visibility check again.
    /// </summary>
    private void OnRaceFeedConnectionStatusChanged(RaceFeedConnectionStatus.Status status_old, RaceFeedConnectionStatus.Status status_new) {
        checkListAndStartCycle();
    }

    private void OnRaceStateChanged(RaceStateMachine.RaceState old_state, RaceStateMachine.RaceState new_state) {
        checkListAndStartCycle();
    }

    private void OnSubStatusChanged(bool isSubscribed) {
        checkListAndStartCycle();
    }

    private void OnRemainingIncremented(int remaining) {
        checkListAndStartCycle();
    }

    private void OnTimeUp() {
        checkListAndStartCycle();
    }

    void OnEnable() {
        AttachListeners();
        hasStarted = false;
        // Polls at a tenth of the rotation period, starting immediately. For example, a delay of
        // 10 s gives a check every 1 s.
        InvokeRepeating("checkListAndStartCycle", 0.0f, RVConfig.Instance.BannerAdDelay / 10.0f);
    }

    void OnDisable() {
        DetachListeners();
        CancelInvoke();
    }

    /// <summary>
    /// Items with no subscription or feed requirement are never toggled here. shouldTime is set
    /// only when an item actually changes state.
    /// </summary>
    private void checkListAndStartCycle() {
        bool shouldTime = false;

        foreach (BannerCarouselItem bannerItem in bannerItems) {
            if(bannerItem == null) {
                continue;
            }

            // RequiredTrue shows the item only to subscribers, and RequiredFalse shows it only to
            // non-subscribers.
            if(bannerItem.getRequirement(BannerCarouselItem.RequirementType.Subscription) == BannerCarouselItem.RequirementCondition.RequiredTrue) {
                if (Bling.Instance.HasSubscription && !bannerItem.enabled) {
                    activateBannerItem(bannerItem);
                    shouldTime = true;
                } else if (!Bling.Instance.HasSubscription && bannerItem.enabled) {
                    deactivateBannerItem(bannerItem);
                    shouldTime = true;
                }
            } else if(bannerItem.getRequirement(BannerCarouselItem.RequirementType.Subscription) == BannerCarouselItem.RequirementCondition.RequiredFalse) {
                if (Bling.Instance.HasSubscription && bannerItem.enabled) {
                    deactivateBannerItem(bannerItem);
                    shouldTime = true;
                } else if (!Bling.Instance.HasSubscription && !bannerItem.enabled) {
                    activateBannerItem(bannerItem);
                    shouldTime = true;
                }
            }

            // This runs after the subscription check, so its decision wins when an item has both
            // requirements. If the state is RACE with no data arriving and the feed is not flagged
            // as intended-but-stopped, the item is left as it is.
            if(bannerItem.getRequirement(BannerCarouselItem.RequirementType.Feed) == BannerCarouselItem.RequirementCondition.RequiredTrue) {
                if (RaceStateMachine.Instance.State == RaceStateMachine.RaceState.RACE && RaceFeedConnectionStatus.IsReceivingData && !bannerItem.enabled) {
                    activateBannerItem(bannerItem);
                    shouldTime = true;
                } else if (RaceStateMachine.Instance.State != RaceStateMachine.RaceState.RACE || RaceFeedConnectionStatus.FeedIntendedButNotRunning) {
                    if (bannerItem.enabled) {
                        deactivateBannerItem(bannerItem);
                        shouldTime = true;
                    }
                }
            } else if(bannerItem.getRequirement(BannerCarouselItem.RequirementType.Feed) == BannerCarouselItem.RequirementCondition.RequiredFalse) {
                // Shown only when the race state is NONE while data is still arriving.
                if (RaceStateMachine.Instance.State == RaceStateMachine.RaceState.NONE && RaceFeedConnectionStatus.IsReceivingData && !bannerItem.enabled) {
                    activateBannerItem(bannerItem);
                    shouldTime = true;
                } else if (RaceStateMachine.Instance.State != RaceStateMachine.RaceState.NONE || RaceFeedConnectionStatus.FeedIntendedButNotRunning) {
                    if (bannerItem.enabled) {
                        deactivateBannerItem(bannerItem);
                        shouldTime = true;
                    }
                }
            }
        }

        // Restarting resets the countdown, so after any toggle the next item loads immediately and
        // then gets a full period.
        if(hasStarted) {
            if (shouldTime) {
                CancelInvoke("loadCurrentItem");
                InvokeRepeating("loadCurrentItem", 0.0f, RVConfig.Instance.BannerAdDelay);
            }
        } else {
            hasStarted = true;
            InvokeRepeating("loadCurrentItem", 0.0f, RVConfig.Instance.BannerAdDelay);
        }
    }

    public void addBannerItem(BannerCarouselItem banner_item) {
        bannerItems.Add(banner_item);
        addBannerToUIPanel(banner_item);
    }

    /// <summary>
    /// SetParent keeps the world transform by default, which can change localScale, so the scale is
    /// reset to 1.
    /// </summary>
    private void addBannerToUIPanel(BannerCarouselItem banner_item) {
        RectTransform ui_rectTransform = banner_item.GetComponent<RectTransform>();
        ui_rectTransform.SetParent(contentLayout.transform);
        ui_rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    private void removeBannerFromUIPanel(BannerCarouselItem banner_item) {
        RectTransform ui_rectTransform = banner_item.GetComponent<RectTransform>();
        ui_rectTransform.SetParent(null);
        ui_rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// The enabled flag is what checkListAndStartCycle and advanceCurrentIndex read, so it must
    /// change together with EnableItem.
    /// </summary>
    public void activateBannerItem(BannerCarouselItem banner_item) {
        banner_item.EnableItem();
        banner_item.enabled = true;
    }

    public void deactivateBannerItem(BannerCarouselItem banner_item) {
        banner_item.DisableItem();
        banner_item.enabled = false;
    }


    /// <summary>
    /// With several items, the previous item is unloaded before the new one loads. The content is
    /// shifted left by one cell width per index; for example, a 300-wide cell at index 2 gives x =
    /// -600.
    /// </summary>
    private void loadCurrentItem() {
        if(bannerItems.Count == 0) {
            return;
        } else if(bannerItems.Count == 1) {
            currentItemIndex = 0;
        } else if (bannerItems.Count > 1) {
            advanceCurrentIndex();
            PreviousItem = CurrentItem;
            if(PreviousItem != null) {
                PreviousItem.UnLoadItem();
            }
            
            CurrentItem = bannerItems[currentItemIndex];
            CurrentItem.LoadItem();

            contentRectTransform.anchoredPosition3D = new Vector3(-contentLayout.cellSize.x * currentItemIndex, 0,0);
        }
    }

    /// <summary>
    /// Steps forward, wrapping around, and skips disabled items for at most Count steps. For
    /// example, with 4 items at index 3 and item 0 disabled: 0 is disabled, so it moves on to 1. If
    /// no item is enabled, it stops on a disabled item after Count steps.
    /// </summary>
    private void advanceCurrentIndex() {
        int tries = 0;
        do {
            currentItemIndex = (int)Util.nfmod(currentItemIndex + 1, bannerItems.Count);
        } while(!bannerItems[currentItemIndex].enabled && ++tries < bannerItems.Count);
    }

    /// <summary>
    /// Every item is unloaded and destroyed along with the carousel.
    /// </summary>
    void OnDestroy() {
        DetachListeners();

        foreach (BannerCarouselItem bannerItem in bannerItems) {
            bannerItem.UnLoadItem();
            bannerItem.DestroyItem();
        }
        CancelInvoke();
    }

    /// <summary>
    /// Runs on each OnEnable and is undone by DetachListeners in OnDisable and OnDestroy.
    /// </summary>
    private void AttachListeners() {
        RaceFeedConnectionStatus.OnChange += OnRaceFeedConnectionStatusChanged;
        RaceStateMachine.Instance.StateChanged += OnRaceStateChanged;
        Bling.Instance.SubscriptionStatusChanged += new Bling.SubscriptionChangedHandler(OnSubStatusChanged);
        Bling.Instance.RemainingIncremented += OnRemainingIncremented;
        Bling.Instance.TimeUp += OnTimeUp;
    }

    private void DetachListeners() {
        RaceFeedConnectionStatus.OnChange -= OnRaceFeedConnectionStatusChanged;

        // RaceStateMachine.Instance is null-checked here, but the Bling.Instance lines are not.
        if (RaceStateMachine.Instance != null) {
            RaceStateMachine.Instance.StateChanged -= OnRaceStateChanged;
        }

        // A new delegate with the same target and method compares equal, so this removes the
        // handler that was added earlier.
        Bling.Instance.SubscriptionStatusChanged -= new Bling.SubscriptionChangedHandler(OnSubStatusChanged);
        Bling.Instance.RemainingIncremented -= OnRemainingIncremented;
        Bling.Instance.TimeUp -= OnTimeUp;
    }
}
