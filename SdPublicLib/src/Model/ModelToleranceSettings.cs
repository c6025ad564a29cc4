namespace ElviDex.Public.Model
{

  /// <summary>
  /// Stores values defining the tolerance settings of a model
  /// </summary>
  public class ModelToleranceSettings : IModelToleranceSettings
  {
    /// <summary>
    /// Creates an instance of the ModelToleranceSettings class
    /// </summary>
    /// <param name="absoluteTolerance">The absolute tolerance</param>
    /// <param name="relativeTolerance">The relative tolerance</param>
    /// <param name="angleToleranceDegrees">The tolerance in angles while the model is generated next time. This setting is typically used for sweeps and lofts.</param>
    /// <param name="unitSystem">The unit system of measurement used of which the value type depends on the model provider.</param>
    /// <param name="distanceDisplayPrecision">The number of significant figures of distances between 0 and 100 that are displayed to the user.</param>
    public ModelToleranceSettings(
      double absoluteTolerance,
      double relativeTolerance,
      double angleToleranceDegrees,
      int unitSystem,
      int distanceDisplayPrecision)
    {
      AbsoluteTolerance = absoluteTolerance;
      RelativeTolerance = relativeTolerance;
      AngleToleranceDegrees = angleToleranceDegrees;
      UnitSystem = unitSystem;
      DistanceDisplayPrecision = distanceDisplayPrecision;
    }

    /// <summary>
    /// Creates a default instance of the ModelToleranceSettings class
    /// </summary>
    public ModelToleranceSettings() { }

    /// <summary>
    /// The absolute tolerance
    /// </summary>
    public double AbsoluteTolerance { get; private set; }

    /// <summary>
    /// The relative tolerance
    /// </summary>
    public double RelativeTolerance { get; private set; }

    /// <summary>
    /// The tolerance in angles while the model is generated next time. This setting is typically used for sweeps and lofts.
    /// </summary>
    public double AngleToleranceDegrees { get; private set; }

    /// <summary>
    /// The unit system of measurement used of which the value type depends on the model provider.
    /// </summary>
    public int UnitSystem { get; private set; }

    /// <summary>
    /// The number of significant figures of distances between 0 and 100 that are displayed to the user.
    /// </summary>
    public int DistanceDisplayPrecision { get; private set; }

    /// <summary>
    /// Indicates wether the tolerance settings are valid
    /// </summary>
    public bool IsValid
    {
      get
      {
        // Tolerances may be zero but not negative. UnitSystem must be 1 to 25 with 11 excluded,
        // and the precision must be non-negative.
        return
            (AbsoluteTolerance >= 0)
            && (RelativeTolerance >= 0)
            && (AngleToleranceDegrees >= 0)
            && (UnitSystem >= 1)
            && (UnitSystem <= 25)
            && (UnitSystem != 11)
            && !(DistanceDisplayPrecision < 0);
      }
    }
  }
}
