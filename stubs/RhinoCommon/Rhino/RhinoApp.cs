// Stands in for RhinoCommon (Rhino.RhinoApp, Rhino.UnitSystem): the host's output, keystrokes
// that run commands, and the export script the callers send.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Rhino.Commands;
using Rhino.Geometry;

namespace Rhino
{
  public enum UnitSystem : byte
  {
    None = 0, Microns = 1, Millimeters = 2, Centimeters = 3, Meters = 4, Kilometers = 5, Microinches = 6,
    Mils = 7, Inches = 8, Feet = 9, Miles = 10, CustomUnits = 11, Angstroms = 12, Nanometers = 13,
    Decimeters = 14, Dekameters = 15, Hectometers = 16, Megameters = 17, Gigameters = 18, Yards = 19,
    PrinterPoint = 20, PrinterPica = 21, NauticalMile = 22, Astronomical = 23, LightYears = 24,
    Parsecs = 25, Unset = 255,
  }

  public static class RhinoApp
  {
    /// <summary>The host's command line: standard output.</summary>
    public static void WriteLine(string message) => Console.WriteLine(message);

    /// <summary>
    /// Runs the command whose English name is the text against the active document, once the
    /// running command (if any) has returned. False when no command has that name.
    /// </summary>
    public static bool SendKeystrokes(string chars, bool appendReturn) => Command.Send(chars.Trim());

    /// <summary>
    /// Stand-in for the host: runs the command with that English name (RunMode.Interactive,
    /// RhinoDoc.ActiveDoc), then the commands sent by keystrokes meanwhile. Returns its result.
    /// </summary>
    public static Result RunCommand(string englishName) => Command.Run(englishName, RhinoDoc.ActiveDoc);

    /// <summary>
    /// "-_Export ... "path" ..." writes the active document's selected objects to path when the
    /// stand-in can write that format (obj: the meshes); "-_AcadSchemes ..." only sets options.
    /// Anything else is not understood (false).
    /// </summary>
    public static bool RunScript(string script, bool echo)
    {
      var text = script.Trim();
      if (text.StartsWith("-_AcadSchemes", StringComparison.OrdinalIgnoreCase)) return true;
      var path = Regex.Match(text, "\"([^\"]+)\"");
      var doc = RhinoDoc.ActiveDoc;
      if (!text.StartsWith("-_Export", StringComparison.OrdinalIgnoreCase) || !path.Success || doc == null) return false;
      if (!string.Equals(Path.GetExtension(path.Groups[1].Value), ".obj", StringComparison.OrdinalIgnoreCase)) return false;
      var selected = doc.Objects.Where(o => o.IsSelected).ToList();
      ObjFile.Write(path.Groups[1].Value, selected.Select(o => Tuple.Create(o.Name, o.MeshForms())).Where(t => t.Item2.Length > 0));
      return true;
    }

    /// <summary>Metres per unit; 1 for None, CustomUnits and Unset.</summary>
    internal static double MetersPerUnit(UnitSystem unit)
    {
      switch (unit)
      {
        case UnitSystem.Microns: return 1e-6;
        case UnitSystem.Millimeters: return 1e-3;
        case UnitSystem.Centimeters: return 1e-2;
        case UnitSystem.Meters: return 1;
        case UnitSystem.Kilometers: return 1e3;
        case UnitSystem.Microinches: return 2.54e-8;
        case UnitSystem.Mils: return 2.54e-5;
        case UnitSystem.Inches: return 0.0254;
        case UnitSystem.Feet: return 0.3048;
        case UnitSystem.Miles: return 1609.344;
        case UnitSystem.Angstroms: return 1e-10;
        case UnitSystem.Nanometers: return 1e-9;
        case UnitSystem.Decimeters: return 0.1;
        case UnitSystem.Dekameters: return 10;
        case UnitSystem.Hectometers: return 100;
        case UnitSystem.Megameters: return 1e6;
        case UnitSystem.Gigameters: return 1e9;
        case UnitSystem.Yards: return 0.9144;
        case UnitSystem.PrinterPoint: return 0.0254 / 72;
        case UnitSystem.PrinterPica: return 0.0254 / 6;
        case UnitSystem.NauticalMile: return 1852;
        case UnitSystem.Astronomical: return 1.495978707e11;
        case UnitSystem.LightYears: return 9.4607304725808e15;
        case UnitSystem.Parsecs: return 3.08567758149137e16;
        default: return 1;
      }
    }
  }
}
