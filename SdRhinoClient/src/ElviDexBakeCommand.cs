/*
 * Runs as a hidden command that moves queued objects into a Rhino document. Each run pops every
 * queued pair of object and attributes and passes it to the baking service, which adds it to the
 * given document. The active view is then redrawn. Both services are resolved from the container
 * on first access and then reused.
 */
using Rhino;
using Rhino.Commands;
using ElviDex.Public.Rhino.Baking;
using System;
using System.Runtime.InteropServices;

namespace SdRhinoClient
{
  [Rhino.Commands.CommandStyle(Style.Hidden)]
  [Guid("D6914C0A-1508-4984-BC67-5688C5B33BB7")]
  public class ElviDexBakeCommand : Command
  {
    private ICommonObjectBaking _commonObjectBaking;
    private IBakeRepository _bakeRepository;

    public ElviDexBakeCommand()
    {
      Instance = this;
    }

    public static ElviDexBakeCommand Instance { get; private set; }

    public override string EnglishName => "ElviDexBake";

    public ICommonObjectBaking CommonObjectBaking
    {
      get
      {
        if (_commonObjectBaking == null)
        {
          _commonObjectBaking = DalraDor.SdForRhinoIocContainer.Container.Resolve<ICommonObjectBaking>();
        }
        return _commonObjectBaking;
      }
    }

    public IBakeRepository BakeRepository
    {
      get
      {
        if (_bakeRepository == null)
        {
          _bakeRepository = DalraDor.SdForRhinoIocContainer.Container.Resolve<IBakeRepository>();
        }
        return _bakeRepository;
      }
    }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      var bakeRepo = BakeRepository;
      // The loop drains the whole repository, so everything queued before the command started is
      // added in one run.
      while (bakeRepo.Count > 0)
      {
        var tuple = bakeRepo.Pop();
        CommonObjectBaking.AddObjectToDocument(tuple.Item1, tuple.Item2, doc);
      }

      doc.Views.ActiveView?.Redraw();
      return Result.Success;
    }
  }
}
