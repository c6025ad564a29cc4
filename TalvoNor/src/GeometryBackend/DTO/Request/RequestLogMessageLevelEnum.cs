namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
	/// <summary>
	/// what level of logging us desired
	/// </summary>
	public enum RequestLogMessageLevelEnum
	{
		/// <summary>
		/// Info only
		/// </summary>
		Info,
		/// <summary>
		/// Warnings only
		/// </summary>
		Warning,
		/// <summary>
		/// Errors only
		/// </summary>
		Error
	}
}
