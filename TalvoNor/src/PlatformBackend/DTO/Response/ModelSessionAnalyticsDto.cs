/*
 * Response shapes for model session analytics. A per-timestamp record, keyed either to a user or
 * to an organization, wraps a ModelSessionAnalyticsDto. That object holds one statistics block for
 * overall duration, one per channel, and action blocks for customize and export. Setters are
 * internal, so consumers only read the values, while Newtonsoft.Json fills them through the
 * JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO.Response
{
    /// <summary>
    /// Summary statistics of one measure. Every field is non-nullable, so a key missing from the
    /// payload leaves 0, which cannot be told apart from a real zero. A JSON null here makes
    /// Newtonsoft.Json throw under default settings.
    /// </summary>
    public class SessionAnalyticsOnDurationDto
    {
        [JsonProperty("avg")]
        public double Avg { get; internal set; }

        [JsonProperty("count")]
        public int Count { get; internal set; }

        [JsonProperty("billable_count")]
        public int BillableCount { get; internal set; }

        [JsonProperty("max")]
        public double Max { get; internal set; }

        [JsonProperty("min")]
        public double Min { get; internal set; }

        [JsonProperty("sum")]
        public double Sum { get; internal set; }

        /// <summary>
        /// The mapped percentiles run from p05 to p30 and then from p45 to p95, in steps of five.
        /// Any other percentile key in the JSON has no property and is skipped under default
        /// settings.
        /// </summary>
        [JsonProperty("p05")]
        public double P05 { get; internal set; }

        [JsonProperty("p10")]
        public double P10 { get; internal set; }

        [JsonProperty("p15")]
        public double P15 { get; internal set; }

        [JsonProperty("p20")]
        public double P20 { get; internal set; }

        [JsonProperty("p25")]
        public double P25 { get; internal set; }

        [JsonProperty("p30")]
        public double P30 { get; internal set; }

        [JsonProperty("p45")]
        public double P45 { get; internal set; }

        [JsonProperty("p50")]
        public double P50 { get; internal set; }

        [JsonProperty("p55")]
        public double P55 { get; internal set; }

        [JsonProperty("p60")]
        public double P60 { get; internal set; }

        [JsonProperty("p65")]
        public double P65 { get; internal set; }

        [JsonProperty("p70")]
        public double P70 { get; internal set; }

        [JsonProperty("p75")]
        public double P75 { get; internal set; }

        [JsonProperty("p80")]
        public double P80 { get; internal set; }

        [JsonProperty("p85")]
        public double P85 { get; internal set; }

        [JsonProperty("p90")]
        public double P90 { get; internal set; }

        [JsonProperty("p95")]
        public double P95 { get; internal set; }
    }

    /// <summary>
    /// Inherits every duration statistic and adds integer sums split by channel, so one object
    /// carries both the distribution and the per-channel totals.
    /// </summary>
    public class SessionAnalyticsOnActionDto : SessionAnalyticsOnDurationDto
    {
        [JsonProperty("sum_embedded")]
        public int SumEmbedded { get; internal set; }

        [JsonProperty("sum_app")]
        public int SumApp { get; internal set; }

        [JsonProperty("sum_backend")]
        public int SumBackend { get; internal set; }

        [JsonProperty("sum_desktop")]
        public int SumDesktop { get; internal set; }
    }

    public class ModelSessionAnalyticsDto
    {
        [JsonProperty("duration")]
        public SessionAnalyticsOnDurationDto Duration { get; internal set; }

        [JsonProperty("app")]
        public SessionAnalyticsOnDurationDto App { get; internal set; }

        [JsonProperty("backend")]
        public SessionAnalyticsOnDurationDto Backend { get; internal set; }

        [JsonProperty("desktop")]
        public SessionAnalyticsOnDurationDto Desktop { get; internal set; }

        [JsonProperty("embedded")]
        public SessionAnalyticsOnDurationDto Embedded { get; internal set; }

        /// <summary>
        /// Only Customize and Export use the action type, so only they expose the sum_embedded,
        /// sum_app, sum_backend and sum_desktop totals.
        /// </summary>
        [JsonProperty("customize")]
        public SessionAnalyticsOnActionDto Customize { get; internal set; }

        [JsonProperty("export")]
        public SessionAnalyticsOnActionDto Export { get; internal set; }
    }

    /// <summary>
    /// Data has a public setter, unlike the other members, so callers can replace the statistics
    /// block of a record. TimestampDate is read as a long and Timestamp as a string.
    /// </summary>
    public class UserModelSessionAnalyticsPerTimestampDto
    {
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        [JsonProperty("timestamp_type")]
        public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }

        [JsonProperty("timestamp_date")]
        public long TimestampDate { get; internal set; }

        [JsonProperty("timestamp")]
        public string Timestamp { get; internal set; }

        [JsonProperty("data")]
        public ModelSessionAnalyticsDto Data { get; set; }
    }
    
    public class OrganizationModelSessionAnalyticsPerTimestampDto
    {
        [JsonProperty("organization_id")]
        public string OrganizationId { get; internal set; }

        [JsonProperty("timestamp_type")]
        public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }

        [JsonProperty("timestamp_date")]
        public long TimestampDate { get; internal set; }

        [JsonProperty("timestamp")]
        public string Timestamp { get; internal set; }

        [JsonProperty("data")]
        public ModelSessionAnalyticsDto Data { get; set; }
    }
}
