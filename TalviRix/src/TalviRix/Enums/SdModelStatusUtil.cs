/*
 * Maps backend status values to SdModelStatus, either from a lower-case status string or from the
 * SDK's ModelStatusEnum. Each mapping pairs matching names one to one and falls back to Unknown
 * for anything it does not recognise.
 */
namespace TalviRix.Enums
{
	public static class SdModelStatusUtil
	{
		public static SdModelStatus FromString(string status)
		{
			// Matching is exact and case-sensitive, so "Pending" or a null string falls to the
			// default and yields Unknown.
			switch (status)
			{
				case "unknown":
					return SdModelStatus.Unknown;
				case "not_uploaded":
					return SdModelStatus.NotUploaded;
				case "uploaded":
					return SdModelStatus.Uploaded;
				case "pending":
					return SdModelStatus.Pending;
				case "confirmed":
					return SdModelStatus.Confirmed;
				case "denied":
					return SdModelStatus.Denied;
				case "deleted":
					return SdModelStatus.Deleted;
				case "done": // the backend reports a confirmed model as done
					return SdModelStatus.Confirmed;
				default:
					return SdModelStatus.Unknown;
			}
		}

		public static SdModelStatus FromModelStatusEnum(ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum status)
		{
			switch (status)
			{
				case ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum.Unknown:
					return SdModelStatus.Unknown;
				case ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum.NotUploaded:
					return SdModelStatus.NotUploaded;
				case ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum.Uploaded:
					return SdModelStatus.Uploaded;
				case ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum.Pending:
					return SdModelStatus.Pending;
				case ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum.Confirmed:
					return SdModelStatus.Confirmed;
				case ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum.Denied:
					return SdModelStatus.Denied;
				case ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum.Deleted:
					return SdModelStatus.Deleted;
				// Catches enum values outside the listed members, such as an undefined integer
				// cast to ModelStatusEnum, and maps them to Unknown.
				default:
					return SdModelStatus.Unknown;
			}
		}
	}
}
