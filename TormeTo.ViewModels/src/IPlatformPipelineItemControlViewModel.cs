using System.Windows.Input;

namespace TormeTo.ViewModels
{
  /// <summary>
  /// One platform pipeline in the picker's list: its name and the command that selects it.
  /// </summary>
  public interface IPlatformPipelineItemControlViewModel
  {
    string Name { get; }
    ICommand SelectCommand { get; }
  }
}
