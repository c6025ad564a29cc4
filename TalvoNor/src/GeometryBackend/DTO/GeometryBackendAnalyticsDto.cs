/*
 * Plain data shapes that Newtonsoft.Json fills from JSON usage analytics. Each JsonProperty
 * attribute binds a JSON key to a property, so renaming a C# property keeps the wire format, while
 * editing the attribute string changes it. GeometryBackendAnalyticsDto wraps a list of per-model
 * entries. The duration shape carries counts, a min, percentile steps from p05 to p95 in fives, a
 * max, an average and a sum, and the action shape inherits all of those and adds four sums.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	public class GeometryBackendAnalyticsDto
	{
		/// <summary>
		/// Newtonsoft leaves Models unset when the JSON has no models key, so the list can be null
		/// and callers should check it before iterating.
		/// </summary>
		[JsonProperty("models")]
		public List<GeometryBackendAnalyticsModelDto> Models { get; set; }
	}

	public class GeometryBackendAnalyticsModelDto
	{
		[JsonProperty("modelid")]
		public string? ModelId { get; set; }

		[JsonProperty("timestamp")]
		public string? Timestamp { get; set; }

		[JsonProperty("isCompilationDone")]
		public bool IsCompilationDone { get; set; }

		[JsonProperty("count")]
		public int Count { get; set; }

		[JsonProperty("billableCount")]
		public int BillableCount { get; set; }
	}

	public class GeometryBackendAnalyticsModelOnDurationDto
	{
		[JsonProperty("count")]
		public int Count { get; set; }

		[JsonProperty("billableCount")]
		public int BillableCount { get; set; }

		[JsonProperty("min")]
		public int Min { get; set; }

		[JsonProperty("p05")]
		public int P05 { get; set; }

		[JsonProperty("p10")]
		public int P10 { get; set; }

		[JsonProperty("p15")]
		public int P15 { get; set; }

		/// <summary>
		/// The blank line between the attribute and the property does not matter, because the
		/// attribute still binds the p20 key to P20.
		/// </summary>
		[JsonProperty("p20")]

		public int P20 { get; set; }
		[JsonProperty("p25")]
		public int P25 { get; set; }

		[JsonProperty("p30")]
		public int P30 { get; set; }

		[JsonProperty("p35")]
		public int P35 { get; set; }

		[JsonProperty("p40")]
		public int P40 { get; set; }

		[JsonProperty("p45")]
		public int P45 { get; set; }

		[JsonProperty("p50")]
		public int P50 { get; set; }

		[JsonProperty("p55")]
		public int P55 { get; set; }

		[JsonProperty("p60")]
		public int P60 { get; set; }

		[JsonProperty("p65")]
		public int P65 { get; set; }

		[JsonProperty("p70")]
		public int P70 { get; set; }

		[JsonProperty("p75")]
		public int P75 { get; set; }

		[JsonProperty("p80")]
		public int P80 { get; set; }

		[JsonProperty("p85")]
		public int P85 { get; set; }

		[JsonProperty("p90")]
		public int P90 { get; set; }

		[JsonProperty("p95")]
		public int P95 { get; set; }

		[JsonProperty("max")]
		public int Max { get; set; }

		/// <summary>
		/// The JSON key is avg, not average, so only this attribute links it to Average.
		/// </summary>
		[JsonProperty("avg")]
		public int Average { get; set; }

		[JsonProperty("sum")]
		public int Sum { get; set; }
	}

	/// <summary>
	/// Through inheritance this shape reads every duration key plus the four sum keys below from
	/// the same JSON object.
	/// </summary>
	public class GeometryBackendAnalyticsModelOnActionDto : GeometryBackendAnalyticsModelOnDurationDto
	{
		[JsonProperty("sumApp")]
		public int SumApp { get; set; }

		[JsonProperty("sumBackend")]
		public int SumBackend { get; set; }

		[JsonProperty("sumEmbedded")]
		public int SumEmbedded { get; set; }

		[JsonProperty("sumDesktop")]
		public int SumDesktop { get; set; }
	}
}
