using System;

/// <summary>
/// Marks a singleton with its names; it only keeps what it is given.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class SingletonAttribute : Attribute {
    public readonly string[] names;

    public SingletonAttribute(params string[] names) {
        this.names = names;
    }
}
