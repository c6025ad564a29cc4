// Stands in for RhinoCommon (Rhino.Commands, Rhino.PlugIns): commands registered by English name
// and the plug-in base class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Commands
{
  public enum Result { Success = 0, Cancel = 1, Nothing = 2, Failure = 3, UnknownCommand = 4, CancelModelessDialog = 5 }

  public enum RunMode { Interactive = 0, Scripted = 1 }

  [Flags]
  public enum Style { None = 0, Hidden = 1, ScriptRunner = 2, Transparent = 4, DoNotRepeat = 8, NotUndoable = 16 }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CommandStyleAttribute : Attribute
  {
    public CommandStyleAttribute(Style styles) { }
  }

  /// <summary>Each command registers itself when the host constructs it; hidden ones run the same way.</summary>
  public abstract class Command
  {
    private static readonly List<Command> Registered = new List<Command>();
    private static readonly Queue<string> Sent = new Queue<string>();
    private static bool _running;

    protected Command() { Registered.Add(this); }

    public abstract string EnglishName { get; }

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

    internal static Command Find(string englishName) =>
      Registered.LastOrDefault(c => string.Equals(c.EnglishName, englishName, StringComparison.OrdinalIgnoreCase));

    /// <summary>Runs the command, then the commands sent while it ran.</summary>
    internal static Result Run(string englishName, RhinoDoc doc)
    {
      var command = Find(englishName);
      if (command == null) return Result.UnknownCommand;
      _running = true;
      try
      {
        return command.RunCommand(doc, RunMode.Interactive);
      }
      finally
      {
        _running = false;
        while (Sent.Count > 0) Run(Sent.Dequeue(), RhinoDoc.ActiveDoc);
      }
    }

    /// <summary>Runs the command now, or after the running one returns; false for an unknown name.</summary>
    internal static bool Send(string englishName)
    {
      if (Find(englishName) == null) return false;
      if (_running) Sent.Enqueue(englishName);
      else Run(englishName, RhinoDoc.ActiveDoc);
      return true;
    }
  }
}

namespace Rhino.PlugIns
{
  /// <summary>The host constructs a plug-in's one PlugIn subclass before its commands.</summary>
  public abstract class PlugIn
  {
    protected PlugIn() { }
  }
}
