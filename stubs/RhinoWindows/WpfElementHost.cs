// Stands in for RhinoWindows (RhinoWindows.Controls.WpfElementHost): hosts a WPF element in a
// panel. Not a WinForms ElementHost (Mono has none), and no field of a WPF type, so the class
// loads where WPF does not.
namespace RhinoWindows.Controls
{
  public class WpfElementHost
  {
    private readonly object _element;

    public WpfElementHost(System.Windows.FrameworkElement element, object dataContext)
    {
      _element = element;
      DataContext = dataContext;
    }

    /// <summary>The hosted element (a System.Windows.FrameworkElement).</summary>
    public object Child => _element;
    public object DataContext { get; }
  }
}
