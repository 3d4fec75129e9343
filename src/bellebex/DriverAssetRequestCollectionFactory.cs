/*
 * Turns a queue of drivers into asset download requests, one per driver and keyed by car number,
 * then wraps them with a location and a progress message.
 */
using BelleBex.Data.Messages;
using BelleBex.Simulation.CarBits;
using System.Collections.Generic;
using System;

namespace BelleBex
{
    public static class DriverAssetRequestCollectionFactory
    {
        public static AssetRequestCollection Create(LOCATION location, Queue<MsgDriverList.Driver> drivers,
                                                    string baseURL, string extension, bool lowercase, string message)
        {
            // build asset requests
            Queue<AssetRequest> requests = CreateRequests(drivers, baseURL, extension, lowercase);
            return new AssetRequestCollection(location, message, requests);
        }

        public static Queue<AssetRequest> CreateRequests(Queue<MsgDriverList.Driver> drivers,
                                                    string baseURL, string extension, bool lowercase)
        {
            Queue<AssetRequest> requests = new Queue<AssetRequest>();
            // Drains the caller's queue, which is empty afterwards.
            while (0 < drivers.Count)
            {
                // get driver from queue
                MsgDriverList.Driver driver = drivers.Dequeue();

                // The URL is base, car number, underscore, scheme (lowercased if asked) and
                // extension: for base 'cars/', car number '7', scheme 'Red', lowercase and '.png'
                // it is 'cars/7_red.png'.
                string carNumber = Car.IDToString(driver.carID);

                // remote asset location
                string remoteURL = baseURL + carNumber + "_" + ((true == lowercase) ? driver.scheme.ToLower() : driver.scheme) + extension;

                // add asset request to queue
                requests.Enqueue(new AssetRequest(carNumber, remoteURL));
            }

            return requests;
        }
    }
}
