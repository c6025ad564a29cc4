// Stands in for RhinoCommon (Rhino.UI): the panel registry and a headless open-file dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Rhino.Input;
using Rhino.PlugIns;

namespace Rhino.UI
{
  public static class Panels
  {
    private static readonly Dictionary<Guid, Type> Registered = new Dictionary<Guid, Type>();
    private static readonly HashSet<Guid> Visible = new HashSet<Guid>();

    /// <summary>Registers the panel type under its GUID.</summary>
    public static void RegisterPanel(PlugIn plugin, Type panelType, string caption, Icon icon) => Registered[panelType.GUID] = panelType;

    public static bool IsPanelVisible(Guid panelId) => Visible.Contains(panelId);

    /// <summary>Hides the panel.</summary>
    public static void ClosePanel(Guid panelId) => Visible.Remove(panelId);

    /// <summary>
    /// Constructs the panel with the active document's serial number and shows it. When the
    /// construction fails (a WPF panel under Mono), the error is printed and it stays closed.
    /// </summary>
    public static void OpenPanel(Guid panelId)
    {
      if (!Registered.TryGetValue(panelId, out var type)) return;
      try
      {
        Activator.CreateInstance(type, RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0u);
        Visible.Add(panelId);
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine("Panel " + type.Name + " could not be created: " + ((e as TargetInvocationException)?.InnerException ?? e));
      }
    }
  }

  /// <summary>Headless: answers from RhinoGet's scripted answers (a path string: chosen; anything else: cancelled).</summary>
  public class OpenFileDialog
  {
    public string Filter { get; set; }
    public string Title { get; set; }
    public bool MultiSelect { get; set; }
    public string FileName { get; private set; }

    public bool ShowOpenDialog()
    {
      var result = RhinoGet.Next(out string path);
      FileName = path;
      return result == Commands.Result.Success;
    }
  }
}
