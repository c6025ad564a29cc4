/*
 * Declares a bool check that is given the app instance and an IoC container.
 */
using ElviDex.Common.Container;

namespace TormeTo.ViewModels
{
  public interface IPlatformPipelinePickerHelper
  {
    bool PlatformPipelineLoaded(ITormeToInstance parent, IIocContainer container);
  }
}
