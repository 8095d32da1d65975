using System;

namespace AntiBrowserSpy.View.Converters;

/// <summary>
/// Stands in a resource dictionary for an object the container builds: a converter with
/// constructor parameters or a view model. ContainerResolvedResourceHelper.MaterializePlaceholders
/// puts the resolved instance under the same key in the application's resources at startup.
/// </summary>
public sealed class DesignTimeConverterPlaceholder
{
    public Type? ImplementationType { get; set; }
}
