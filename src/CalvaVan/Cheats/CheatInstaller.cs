/*
 * Registers debug console commands when constructed: one with an empty action, and one that shares
 * the console's text through the Android native share intent. The private helpers build a report
 * of pending promises and feed hand-written events into the backend event handler. These events
 * cover credits, unlocks, swords and reward collections. Each fake batch is shuffled unless the A
 * key is held.
 */
using SeldeTra;
using SeldeTra.History;
using CalvaVan;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.User;
using Common;
using SeldeTra.ForHireApp;
using RSG;
using UnityEngine;
using Common.EventLog;
using Prime31;
using CalvaVan.Cheats;
using System;
using Dalton;
using GalnoRex;

namespace CalvaVan.Cheats
{
    public class CheatInstaller
    {
        public CheatInstaller(HistoryController historyController, DebugConsole debugConsole, BackendService backendService, PlayerJobController playerJobController, BackendEventResponseHandler backendEventResponse, DaltonService daltonService)
        {
            debugConsole.AddCommand("✓", () =>
            {
            });
            debugConsole.AddCommand("★", () =>
            {
                // Sends the console's current text as the shared content.
                EtceteraAndroid.shareWithNativeShareIntent(debugConsole.Text, "Debug log", "Share debug log text", null);
            });
        }

        private void LogPendingPromises()
        {
            Debug.Log(GetPendingPromisesString());
        }

        /// <summary>
        /// One builder is reused across calls and reset each time, so repeated reports don't
        /// allocate a new builder.
        /// </summary>
        private StringBuilder _sb = new StringBuilder();

        private string GetPendingPromisesString()
        {
            var pendingPromises = Promise.GetPendingPromises();

            _sb.Length = 0;
            // Example output for two pending promises: "2 pending promises: <5 'load'> <9 'login'>
            // ", with each entry followed by a space.
            _sb.AppendFormat("{0} pending promises: ", pendingPromises.Count());
            foreach (var promise in pendingPromises) _sb.AppendFormat("<{0} '{1}'> ", promise.Id, promise.Name);

            return _sb.ToString();
        }

        private void TriggerFakeRewards(BackendEventResponseHandler backendEventResponse)
        {
            // Each event pairs a name with a JSON text payload.
            var toBeHandled = new List<GalnoRex.EventsResponseVO.Event>()
            {
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "credits",
                    data = "{\"amount\":9876}"
                },
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "rewardCollectionUpgrade",
                    data = "{\"level\": 2,\"amount\": 1}"
                },
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "contentItemUnlock",
                    data = "{\"contentItemId\": 312,\"type\": \"character\",\"amount\": 1}"
                },
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "contentItemUnlock",
                    data = "{\"contentItemId\": 10,\"type\": \"story\",\"amount\": 1}"
                }
            };

            // Holding A skips the Shuffle call, so the events reach the handler in the order
            // written here.
            if (!Input.GetKey(KeyCode.A)) toBeHandled.Shuffle();

            backendEventResponse.HandleEvents(toBeHandled);

            // Rewards, then swords, then chests are handled as three separate batches, and each
            // batch is shuffled on its own.
            TriggerFakeSwords(backendEventResponse);
            TriggerFakeChests(backendEventResponse);
        }

        private void TriggerFakeChests(BackendEventResponseHandler backendEventResponse)
        {
            var toBeHandled = new List<GalnoRex.EventsResponseVO.Event>()
            {
                new GalnoRex.EventsResponseVO.Event()
                {
                    // The three entries differ only in level, which runs from 1 to 3.
                    name = "rewardCollection",
                    data = "{\"rewardCollectionId\":8,\"level\":1,\"amount\":1}",
                },
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "rewardCollection",
                    data = "{\"rewardCollectionId\":8,\"level\":2,\"amount\":1}",
                },
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "rewardCollection",
                    data = "{\"rewardCollectionId\":8,\"level\":3,\"amount\":1}",
                }
            };

            if (!Input.GetKey(KeyCode.A)) toBeHandled.Shuffle();

            backendEventResponse.HandleEvents(toBeHandled);
        }

        private void TriggerFakeSwords(BackendEventResponseHandler backendEventResponse)
        {
            var toBeHandled = new List<GalnoRex.EventsResponseVO.Event>()
            {
                new GalnoRex.EventsResponseVO.Event()
                {
                    // The entries differ in sword and amount, from 1 up to 200, while levelUp
                    // stays 0.
                    name = "swordUnlock",
                    data = "{\"swordId\": 112,\"amount\": 1,\"levelUp\": 0}"
                },
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "swordUnlock",
                    data = "{\"swordId\": 886,\"amount\": 2,\"levelUp\": 0}"
                },
                new GalnoRex.EventsResponseVO.Event()
                {
                    name = "swordUnlock",
                    data = "{\"swordId\": 5,\"amount\": 200,\"levelUp\": 0}"
                }
            };

            if (!Input.GetKey(KeyCode.A)) toBeHandled.Shuffle();

            backendEventResponse.HandleEvents(toBeHandled);
        }
    }
}
