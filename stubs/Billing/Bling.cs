// Stand-in for Bling, the billing/subscription SDK: the user is not subscribed and has no demo time left.
// A purchase answers unpaid. Only a test's own call (SetSubscribedForTest / SetDemoTimeForTest) changes
// the state, and the SDK's events fire then.
using System;
using UnityEngine;

public class Bling
{
    public delegate void SubscriptionChangedHandler(bool isSubscribed);

    private static Bling _instance;

    public static Bling Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Bling();
            }
            return _instance;
        }
    }

    public event SubscriptionChangedHandler SubscriptionStatusChanged;
    public event Action<int> RemainingIncremented;
    public event Action TimeUp;

    public bool HasSubscription { get; private set; }

    /// <summary> Demo seconds left; none unless a test sets some. </summary>
    public int DemoTimeRemaining { get; private set; }

    /// <summary>
    /// Starts a subscription purchase. The stand-in has no store: it answers unpaid (false).
    /// </summary>
    public void Purchase(Action<bool> onComplete)
    {
        Debug.Log("Bling: purchase requested, answered unpaid");
        if (onComplete != null)
        {
            onComplete(false);
        }
    }

    public void SetSubscribedForTest(bool subscribed)
    {
        if (HasSubscription == subscribed)
        {
            return;
        }
        HasSubscription = subscribed;
        if (SubscriptionStatusChanged != null)
        {
            SubscriptionStatusChanged(subscribed);
        }
    }

    /// <summary>
    /// More seconds raise RemainingIncremented; dropping to zero raises TimeUp.
    /// </summary>
    public void SetDemoTimeForTest(int seconds)
    {
        int old = DemoTimeRemaining;
        DemoTimeRemaining = seconds;
        if (seconds > old && RemainingIncremented != null)
        {
            RemainingIncremented(seconds);
        }
        else if (seconds <= 0 && old > 0 && TimeUp != null)
        {
            TimeUp();
        }
    }
}
