namespace ElviDex.Public.Geometry
{
    public interface IBoundingBox
    {
        bool Unset { get; }
        double[] Min { get; }
        double[] Max { get; }
        IBoundingBox Merge(IBoundingBox other);
    }

    public interface IBoundingBoxFactory
    {
        IBoundingBox BoundingBox(double[] min = null, double[] max = null);
    }
}
