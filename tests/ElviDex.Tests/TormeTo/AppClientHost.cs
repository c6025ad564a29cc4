// Test doubles for the parts of the Rhino plug-in (003) the app client resolves at start, the platform
// and display pipelines, and for the pipeline picker view model, whose class has fields of WPF types
// and does not load under Mono (the container leaves it out).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend;
using PrivaDor.ViewModels;
using TalviRix;
using TalviRix.Pipeline;
using TormeTo.ViewModels;

namespace ElviDex.Tests.TormeTo
{
    public class HostPlatformPipelineSingleton : IPlatformPipeline
    {
        public string ClientId => "ElviDexTests";
        public bool IsTypeSupportedForGet(IPlatformPipelineDataContext context) => false;
        public bool IsTypeSupportedForGet<T>(IPlatformPipelineDataContext context = null) => false;
        public IPlatformPipelineDataCollectionUntyped Get(IPlatformPipelineDataContext context) => throw new NotSupportedException();
        public IPlatformPipelineDataCollectionGeneric<T> Get<T>(IPlatformPipelineDataContext context = null) => throw new NotSupportedException();
        public bool IsTypeSupportedForBake(IPlatformPipelineDataContext context) => false;
        public bool IsTypeSupportedForBake<T>(IPlatformPipelineDataContext context = null) => false;
        public bool Bake(IPlatformPipelineDataCollectionUntyped untypedCollection, IPlatformPipelineDataContext context) => false;
        public bool Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context = null) => false;
        public bool PrintMessage(string message) => false;
    }

    public class HostDisplayPipelineSingleton : IDisplayPipeline
    {
        public void Clear() { }
        public void AddGeometry(ISdRenderableBundle obj) { }
        public void AddGeometry(IEnumerable<ISdRenderableBundle> objects) { }
        public void RemoveGeometry(Guid bundleGuid, IoType type) { }
        public IEnumerable<ISdRenderableBundle> CreateBundles(IEnumerable<object> geometry, IoType type, Guid guid) => new ISdRenderableBundle[0];
        public Task<bool> OpenModelAsync(IGeometryBackendContext sessionContext) => Task.FromResult(true);
        public Task<bool> LoadGeometryAsync(IDictionary<string, string> paramBody) => Task.FromResult(true);
    }

    public class HostPlatformPipelinePickerViewModelSingleton : IPlatformPipelinePickerViewModel
    {
        public event EventHandler ClosePressed;
        public event EventHandler<Type> PlatformPipelineSelected;
        public void SetLoadedPlatformPipelineTypes(IEnumerable<Type> types) { }
        public void SelectPlatformPipeline(Type type) => PlatformPipelineSelected?.Invoke(this, type);
    }
}
