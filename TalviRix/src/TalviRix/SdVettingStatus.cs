namespace TalviRix {

/// <summary>
/// Status for an ISdVettingReport
/// <para>AllClear = No warnings or errors.</para>
/// <para>Acceptable = Some warnings.</para>
/// <para>Fatal = At least one error.</para>
/// </summary>
public enum SdVettingStatus {
    /// <summary>
    /// AllClear is 0 and Fatal is highest, so the order follows how bad the status is.
    /// </summary>
    AllClear, Acceptable, Fatal
}

}
