namespace ElviDex.Public.Geometry
{
    /// <summary>
    /// Something that knows the bounding box of what it holds.
    /// </summary>
    public interface IBoundingBoxable
    {
        bool HasBoundingBox { get; }
        IBoundingBox BoundingBox { get; }
    }
}
