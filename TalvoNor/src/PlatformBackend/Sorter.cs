/*
 * Sort descriptor holding a property name and a lowercased order name, compared by property alone.
 */
using System;

namespace ElviDex.SDK.PlatformBackend
{
  public class Sorter : ISorter, IEquatable<ISorter>
  {
    public string Property { get; private set; }

    public string Order { get; private set; }

    public Sorter(SorterType property, SortOrder order)
    {
      // Enum values become their lowercased member names; the string constructor keeps the
      // property text unchanged.
      this.Property = property.ToString().ToLowerInvariant();
      this.Order = order.ToString().ToLowerInvariant();
    }

    public Sorter(string property, SortOrder order)
    {
      this.Property = property;
      this.Order = order.ToString().ToLowerInvariant();
    }

    public bool Equals(ISorter other)
    {
      // Order is ignored, so ascending and descending sorters on one property are equal and hash
      // alike; a HashSet keeps only the first one added.
      return (this.Property.Equals(other.Property));
    }

    public override bool Equals(object obj) => obj is ISorter s && Equals(s);

    public override int GetHashCode() => Property.GetHashCode();
  }
}
