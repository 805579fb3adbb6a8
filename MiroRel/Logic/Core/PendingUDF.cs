/*
 * Tracks whether a pending UDF result is still awaited. By default it waits for one notification.
 * It stops being pending once the received count reaches the expected count or SetAsCompleted is
 * called.
 */
namespace MiroRel.Logic.Core
{
    public class PendingUDF
    {

        /// <summary>
        /// Number of times we expect to receive notifications from ourself (inspector) and watchdog
        /// </summary>
        public int NotificationsExpected { get; set; }

        public int NotificationsReceived { get; set; }

        public object Value { get; set; }

        private bool? CompletedFlag { get; set; }

        public PendingUDF()
        {
            NotificationsReceived = 0;
            NotificationsExpected = 1;
            CompletedFlag = null;
        }

        public bool IsPending()
        {
            // Once the object is marked completed, the counts are ignored and it is never pending
            // again.
            if (CompletedFlag != null)
            {
                return !(bool)CompletedFlag;
            }

            bool areAllNotifReceived = NotificationsExpected <= NotificationsReceived;
            
            return !areAllNotifReceived;
        }

        public void SetAsCompleted()
        {
            CompletedFlag = true;
        }
    }
}
