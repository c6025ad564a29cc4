using System;
using ElviDex.Public.Extensions;

namespace ElviDex.Public.Misc
{
    /// <summary>
    /// A thin wrapper around a DateTime. All the format conversions go through extension methods on
    /// DateTime.
    /// </summary>
    internal class Timestamp : ITimestamp
    {
        public Timestamp()
        {
        }
        public Timestamp(DateTime datetime)
        {
            DateTime = datetime;
        }

        /// <summary>
        /// Allow implicit conversion between SdTimestamp and DateTime
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static implicit operator Timestamp(DateTime datetime)
        {
            return new Timestamp(datetime);
        }

        /// <summary>
        /// Allow implicit conversion between SdTimestamp and DateTime
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static implicit operator DateTime(Timestamp timestamp)
        {
            // A null Timestamp throws here, because the operator reads its property.
            return timestamp.DateTime;
        }

        /// <summary>
        /// Get the underlying DateTime object.
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Checks if this instance represents an initialized timestamp.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                // IsInitialized is an extension method; the wrapper only passes the call through.
                return DateTime.IsInitialized();
            }
        }

        /// <summary>
        /// Updates the value of the timestamp based on an ISO8601 string
        /// </summary>
        /// <param name="iso8601str">The ISO8601 string</param>
        /// <returns>This timestamp instance</returns>
        public ITimestamp FromNumericISO8601(string iso8601str)
        {
            // This mutates the instance and returns it, so calls can be chained.
            DateTime = DateTime.FromNumericISO8601(iso8601str);
            return this;
        }

        /// <summary>
        /// The input counts milliseconds, not seconds, since the Unix epoch; FromUnixTime(1000) is
        /// one second after the epoch.
        /// </summary>
        public ITimestamp FromUnixTime(long milliSecondsSinceEpoch)
        {
            DateTime = DateTime.FromUnixTime(milliSecondsSinceEpoch);
            return this;
        }

        /// <summary>
        /// Returns this timestamp in ISO8601 format.
        /// </summary>
        /// <returns>This timestamp in ISO8601 format.</returns>
        public string ToStringISO8601()
        {
            return DateTime.ToStringISO8601();
        }

        /// <summary>
        /// Returns this timestamp in numeric ISO8601 format.
        /// </summary>
        /// <returns>This timestamp in numeric ISO8601 format.</returns>
        public string ToStringNumericISO8601()
        {
            return DateTime.ToStringNumericISO8601();
        }

        /// <summary>
        /// Returns this timestamp in long numeric ISO8601 format.
        /// </summary>
        /// <returns>This timestamp in long numeric ISO8601 format.</returns>
        public long ToLongNumericISO8601()
        {
            // This relies on the numeric ISO8601 string holding digits only, because
            // Convert.ToInt64 throws on any other character.
            return Convert.ToInt64(DateTime.ToStringNumericISO8601());
        }

        /// <summary>
        /// Returns this timestamp in unix time format.
        /// </summary>
        /// <returns>This timestamp in unix time format.</returns>
        public long ToUnixTime()
        {
            return DateTime.ToUnixTime();
        }
    }
}
