using System;
using UnityEngine;

namespace BelleBex.Util
{
    public class Util
    {
        /// <summary>
        /// Modulo whose result is never negative: nfmod(-1, 5) is 4.
        /// </summary>
        public static float nfmod(float a, float b)
        {
            return (float)(a - b * Math.Floor(a / b));
        }

        /// <summary>
        /// Opens the store's subscription purchase; the result only changes the subscription in Bling.
        /// </summary>
        public static void enterSubscribeFlow()
        {
            Bling.Instance.Purchase(delegate (bool purchased)
            {
                Debug.Log(purchased ? "Subscription purchased" : "Subscription not purchased");
            });
        }
    }
}
