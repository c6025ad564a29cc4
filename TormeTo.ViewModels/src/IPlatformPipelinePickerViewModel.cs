/*
 * Declares a picker that is given a set of pipeline types and raises events on close and on
 * selection of a Type.
 */
using System;
using System.Collections.Generic;

namespace TormeTo.ViewModels
{
  public interface IPlatformPipelinePickerViewModel
  {
    void SetLoadedPlatformPipelineTypes(IEnumerable<Type> types);
    void SelectPlatformPipeline(Type type);

    event EventHandler ClosePressed;
    event EventHandler<Type> PlatformPipelineSelected;
  }
}
