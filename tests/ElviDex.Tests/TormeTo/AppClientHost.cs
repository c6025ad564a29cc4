// Test double for the pipeline picker view model the app client resolves at start: its class has
// fields of WPF types and does not load under Mono (the container leaves it out). The platform and
// display pipelines are the Rhino plug-in's own (SdRhinoClient).
using System;
using System.Collections.Generic;
using TormeTo.ViewModels;

namespace ElviDex.Tests.TormeTo
{
    public class HostPlatformPipelinePickerViewModelSingleton : IPlatformPipelinePickerViewModel
    {
        public event EventHandler ClosePressed;
        public event EventHandler<Type> PlatformPipelineSelected;
        public void SetLoadedPlatformPipelineTypes(IEnumerable<Type> types) { }
        public void SelectPlatformPipeline(Type type) => PlatformPipelineSelected?.Invoke(this, type);
    }
}
