namespace ElviDex.Public.InstanceInfo
{
    public interface IInstanceInfoPublic
    {
        bool RunningOnElviDexCloudServer { get; }
        bool RunningInHeadlessElviDexWorkerMode { get; }
        bool ForceHeadlessElviDexWorkerModeForLocalTesting { get; }
    }

    /// <summary>
    /// Implemented by whoever knows where the instance runs; every registered one is asked.
    /// </summary>
    public interface IInstanceInfoPublicProvider
    {
        bool RunningOnElviDexCloudServer { get; }
        bool DisableHeadlessElviDexWorkerMode { get; }
    }
}
