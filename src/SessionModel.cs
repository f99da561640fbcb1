/*
 * Holds a signed-in session's keys, subscriber details and subscription state, with the expiry
 * kept as text and parsed on demand.
 */
using System;

namespace RalreLor
{
    public class SessionModel
    {
        public SessionModel() { }

        public string AccessKey { get; set; }

        public string SecretKey { get; set; }

        public int Window { get; set; }

        public string Subscriber { get; set; }

        public string SubscriptionExpires { get; set; }
        /// <summary>
        /// Parses SubscriptionExpires with DateTime.Parse on every read, so an unparseable value
        /// throws FormatException. A null or empty value yields midnight of the current day, since
        /// a time-only string takes today's date.
        /// </summary>
        public DateTime SubscriptionExpiration
        {
            get
            {
                DateTime retdate = DateTime.Parse("0:00:00");
                if (!string.IsNullOrEmpty(SubscriptionExpires))
                {
                    retdate = DateTime.Parse(SubscriptionExpires);
                }
                return retdate;
            }
        }

        public string StreamingType { get; set; }

        public string BitRate { get; set; }

        public string MemberName { get; set; }

        public string SubscriberCategory { get; set; }

        public string AutoRenew { get; set; }

        public bool StaleWarningAccount { get; set; }
    }
}
