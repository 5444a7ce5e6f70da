/*
 * A custom attribute that carries one Enabled flag, set from its constructor argument and writable
 * afterward.
 */
using System;

namespace Common;

/// <summary>
/// Attribute denotes which fields in a class should be exported to a shapefile using reflection
/// </summary>
public class ExportShapefileAttribute: Attribute
{
    public bool Enabled { get; set; }
    public ExportShapefileAttribute(bool enabled)
    {
        Enabled = enabled;
    }
}
