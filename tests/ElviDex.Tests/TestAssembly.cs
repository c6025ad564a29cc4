using Xunit;

// The hosts' state is process-wide (RhinoDoc.ActiveDoc, the scripted input queue, the SDK's settings
// in the registry), as in the programs: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
