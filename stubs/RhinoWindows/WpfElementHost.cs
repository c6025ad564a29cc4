// Stands in for RhinoWindows (RhinoWindows.Controls.WpfElementHost): hosts a WPF element in a
// panel. Not a WinForms ElementHost (Mono has none), and no field of a WPF type, so the class
// loads where WPF does not. Nothing reads the element back, so it is not kept.
namespace RhinoWindows.Controls
{
  public class WpfElementHost
  {
    public WpfElementHost(System.Windows.FrameworkElement element, object dataContext) { }
  }
}
