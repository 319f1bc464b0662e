/*
 * Wraps a list of strings in one data field.
 */
using System.Collections.Generic;

public class WheelCostData
{
    public List<string> data;
}
