namespace ElviDex.Common.Extensions
{
    /// <summary>The namespace is imported by files that use nothing from it yet.</summary>
    public static class ExtensionsNamespace
    {
    }
}
