/*
 * Marker attribute for classes; it holds no data.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class SingletonAttribute : Attribute
{
}
