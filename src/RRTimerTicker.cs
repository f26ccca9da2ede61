/*
 * Drives every auto-ticking RRTimer from one hidden scene object, created on first access to
 * Instance. Each frame it advances all registered timers by Unity's frame delta, then drops the
 * ones that went inactive during or before that pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RR_Timers
{
    public class RRTimerTicker : MonoBehaviour
    {
        private static RRTimerTicker instance;

        public static RRTimerTicker Instance
        {
            get
            {
                if (!instance)
                {
                    GameObject go = new GameObject("RRTimerTicker", typeof(RRTimerTicker));

                    instance = go.GetComponent<RRTimerTicker>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Static, so the list outlives any single ticker object; disabling the ticker empties it.
        /// </summary>
        static List<RRTimer> timers = new List<RRTimer>();

        void OnEnable()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        void OnDisable()
        {
            timers.Clear();
        }

        public void AddTimer(RRTimer newTimer)
        {
            if (!timers.Contains(newTimer))
            {
                timers.Add(newTimer);
            }
        }
        public void RemoveTimer(RRTimer oldTimer)
        {
            // Loops until every duplicate entry is gone, since Remove deletes only the first
            // match.
            while (timers.Contains(oldTimer))
            {
                timers.Remove(oldTimer);
            }
        }

        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < timers.Count; i++)
            {
                timers[i].Tick(UnityEngine.Time.deltaTime);
            }

            // Sweeping after the tick pass lets a timer that stopped this frame still finish its
            // Tick; the i-- keeps the element shifted into slot i from being skipped.
            for (int i = 0; i < timers.Count; i++)
            {
                if (!timers[i].bActive)
                {
                    RemoveTimer(timers[i]);
                    i--;
                }
            }
        }
    }
}
