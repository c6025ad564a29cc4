using System;

namespace ElviDex.Common.Container.Attributes
{
    /// <summary>Marks a class that is used as one instance.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonComponentAttribute : Attribute
    {
    }

    /// <summary>Marks a property that the container fills.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
    }
}
