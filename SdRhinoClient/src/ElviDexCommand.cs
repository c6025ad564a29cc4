/*
 * Registers a dockable panel with Rhino and opens it when the command runs. The plug-in
 * constructor installs the container that the bake command later resolves its services from. The
 * command constructor registers the panel type. Running the command opens the panel only if it is
 * not already visible. Each class keeps its most recently constructed instance in a static
 * property.
 */
using System;
using Rhino;
using Rhino.Commands;
using System.Runtime.InteropServices;
using RhinoWindows.Controls;
using SdRhinoClient.Views;
using SdRhinoClient.Properties;
using Rhino.PlugIns;
using Rhino.UI;

namespace SdRhinoClient
{
  /// <summary>
  /// The panel is identified by this type's GUID, which LaunchElviDex looks up. Changing it
  /// changes the panel's identity.
  /// </summary>
  [Guid("7e85034a-0b5b-4d89-9c8a-23486cd0b584")]
  public class ElviDexPanelHost : WpfElementHost
  {
    /// <summary>
    /// Each host wraps a WPF panel created for the given document serial number.
    /// </summary>
    public ElviDexPanelHost(uint docSn)
      : base(new ElviDexDocPanel(docSn), null)
    {
    }
  }

  public class ElviDexCommand : Command
  {
    public ElviDexCommand()
    {
      Instance = this;
      Panels.RegisterPanel(SdRhinoClientPlugIn.Instance, typeof(ElviDexPanelHost), "ElviDex", Resources.ElviDex);
    }

    public static ElviDexCommand Instance { get; private set; }

    public override string EnglishName
    {
      get { return "ElviDex"; }
    }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      RhinoApp.WriteLine("Launching ElviDex Client");
      LaunchElviDex();
      return Result.Success;
    }

    public void LaunchElviDex()
    {
      var panelId = typeof(ElviDexPanelHost).GUID;
      // The visibility check means an already shown panel is not opened a second time.
      if (!Rhino.UI.Panels.IsPanelVisible(panelId))
      {
        Rhino.UI.Panels.OpenPanel(panelId);
      }
    }
  }

  public class SdRhinoClientPlugIn : PlugIn
  {
    public SdRhinoClientPlugIn()
    {
      DalraDor.SdForRhinoIocContainer.Install();
      Instance = this;
    }

    public static SdRhinoClientPlugIn Instance { get; private set; }
  }
}
