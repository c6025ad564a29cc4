// Stands in for the CAD host (Rhino): does the host's part for one plug-in assembly.
// Usage: RhinoHost.exe <plug-in.dll>, then type command names (one per line) on standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;

namespace RhinoHost
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      if (args.Length != 1 || !File.Exists(args[0]))
      {
        Console.Error.WriteLine("usage: RhinoHost.exe <plug-in assembly>");
        return 2;
      }
      var path = Path.GetFullPath(args[0]);
      var folder = Path.GetDirectoryName(path);
      // The plug-in's parts are loaded by simple name; as the host does, look for them beside it.
      AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
      {
        var candidate = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
        return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
      };

      RhinoDoc.ActiveDoc = RhinoDoc.CreateHeadless(null);
      var assembly = Assembly.LoadFrom(path);
      Type[] types;
      try { types = assembly.GetTypes(); }
      catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

      // The plug-in first, then every public command class, each through its parameterless ctor.
      var plugInType = types.FirstOrDefault(t => typeof(PlugIn).IsAssignableFrom(t) && !t.IsAbstract);
      if (plugInType == null || Create(plugInType) == null)
      {
        Console.Error.WriteLine("No plug-in could be loaded from " + path);
        return 1;
      }
      var commands = types.Where(t => t.IsPublic && !t.IsAbstract && typeof(Command).IsAssignableFrom(t))
        .Select(Create).OfType<Command>().ToList();
      Console.WriteLine($"Loaded {plugInType.Name} with {commands.Count} command(s): " +
        string.Join(", ", commands.Select(c => c.EnglishName)));

      string line;
      while ((line = Console.ReadLine()) != null)
      {
        var name = line.Trim();
        if (name.Length == 0) continue;
        try
        {
          Console.WriteLine($"{name}: {RhinoApp.RunCommand(name)}");
        }
        catch (Exception e)
        {
          Console.WriteLine($"{name}: failed: {e}");
        }
      }
      return 0;
    }

    private static object Create(Type type)
    {
      try
      {
        return Activator.CreateInstance(type);
      }
      catch (Exception e)
      {
        Console.Error.WriteLine($"{type.Name} could not be created: {(e as TargetInvocationException)?.InnerException ?? e}");
        return null;
      }
    }
  }
}
