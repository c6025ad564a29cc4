using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Utilities
{
  /// <summary>
  /// Walks several structures side by side, led by the first one.
  /// </summary>
  public class GhIteratorsSingleton : IGhIterators
  {
    /// <summary>
    /// Yields, for every item of the first structure, one entry per structure: the item with the
    /// same branch and item index. branchComparison says whether the first structure has fewer or
    /// equal (Smaller_or_Equal) or more (Greater_Than) branches than the others; a missing branch
    /// gives null. In a shorter branch, itemComparison Greater_Than repeats the branch's last item,
    /// otherwise the missing items are null; an empty branch gives null.
    /// </summary>
    public IEnumerable<IEnumerable<IGH_Goo>> StructureDataIteratorReturnNullIfNoData(List<IGH_Structure> structures,
      GH_DataComparison branchComparison, GH_DataComparison itemComparison)
    {
      if (structures == null || structures.Count == 0)
        yield break;

      var lead = structures[0];
      for (int i = 0; i < lead.PathCount; i++)
      {
        var branches = structures.Select(s => i < s.PathCount ? s.get_Branch(i).Cast<IGH_Goo>().ToList() : null).ToList();
        for (int j = 0; j < branches[0].Count; j++)
          yield return branches.Select(b => GetItem(b, j, itemComparison)).ToList();
      }
    }

    private static IGH_Goo GetItem(List<IGH_Goo> branch, int index, GH_DataComparison comparison)
    {
      if (branch == null || branch.Count == 0)
        return null;
      if (index < branch.Count)
        return branch[index];
      return comparison == GH_DataComparison.Greater_Than ? branch[branch.Count - 1] : null;
    }
  }
}
