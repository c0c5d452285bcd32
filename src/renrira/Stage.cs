/*
 * Prepares and tracks groups of fish events for a Unity scene. On start it turns each group's
 * chance factors into cumulative thresholds. Callers reset the cast flags with InitFishEvents,
 * poll IsEventEnd, and can build an event or pick a random one from a flat list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace renrira
{
    public class Stage : MonoBehaviour
    {
        public List<Fish.EventGroup> fishEvents;
        public List<Fish.Event> eventList;

        void Start()
        {
            foreach(Fish.EventGroup o in fishEvents)
            {
                float sum = o.events.Sum(x => x.chanceFactor);

                float s = 0;
                // Each event's threshold is the share of the total factor held by the events
                // before it. For factors 1 and 3 (sum 4), this gives thresholds 0 and 0.25.
                for(int i = 0; i < o.events.Count; i++)
                {
                    o.events[i].chanceFactor0 = s / sum;

                    s += o.events[i].chanceFactor;
                }

                // Sorting by threshold, highest first, puts the 0.25 entry before the 0 entry.
                o.events = o.events.OrderByDescending(x => x.chanceFactor0).ToList();
            }
        }

        public void InitFishEvents()
        {
            for(int i = 0; i < fishEvents.Count; i++)
            {
                fishEvents[i].isCasted = false;
                for(int j = 0; j < fishEvents[i].events.Count; j++)
                {
                    fishEvents[i].events[j].isCasted = false;
                }
            }
        }

        /// <summary>
        /// Returns true only when every group's flag is set. An empty group list also returns true.
        /// The flags on single events are not checked.
        /// </summary>
        public bool IsEventEnd()
        {
            bool result = true;

            for(int i = 0; i < fishEvents.Count; i++)
            {
                if(!fishEvents[i].isCasted)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        public Fish.Event GetFishEvent(Fish.Event.Type type, float duraiton, float value)
        {
            return new Fish.Event { duraiton = duraiton, value = value, type = type };
        }

        public Fish.Event GetRandomFishEvent()
        {
            // The integer Random.Range excludes its upper bound, so every index in the list can be
            // picked.
            return eventList[Random.Range(0, eventList.Count)];
        }
    }
}
