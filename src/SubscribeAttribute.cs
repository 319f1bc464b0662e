/*
 * Class attribute recording the event types passed to it; passing none gives an empty array.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class SubscribeAttribute : Attribute
{
    public UniEventType[] types { get; set; }
    public SubscribeAttribute(params UniEventType[] _types)
    {
        types = _types;
    }
}
