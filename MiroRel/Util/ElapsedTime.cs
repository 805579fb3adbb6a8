/*
 * Throttles changes. AvailableChange approves the first call, and afterwards only calls made more
 * than MinTime milliseconds after the last approved one, recording the passed time on each
 * approval.
 */
using System;

namespace MiroRel.Util
{
    class ElapsedTime
    {
        public ElapsedTime(int minTime)
        {
            MinTime = minTime;
            PreviousChangeTime = null;
        }

        public int MinTime { get; set; }
        /// <summary>
        /// Holds the boxed DateTime of the last approved change, or null before the first call.
        /// </summary>
        public object PreviousChangeTime { get; private set; }

        public bool AvailableChange(DateTime now)
        {
            if (PreviousChangeTime == null)
            {
                PreviousChangeTime = now;
                return true;
            }

            DateTime t = (DateTime)PreviousChangeTime;
            TimeSpan elapsedTime = DateTime.Now.Subtract(t);

            if (elapsedTime.TotalMilliseconds > MinTime)
            {
                PreviousChangeTime = now;
                return true;
            }

            return false;
        }
    }
}
