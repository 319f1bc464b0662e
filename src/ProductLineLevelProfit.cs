/*
 * Holds a fixed number of BigInteger values behind a bounds-checked indexer. An out-of-range write
 * is dropped and an out-of-range read returns zero, so index 5 with count 3 reads 0.
 */
using KLFrame;
using System.Collections.Generic;
using UnityEngine;

public class ProductLineUnlockData
{
    public List<string> data;
}
public class ProductLineLevelProfit
{
    private BigInteger[] arr;
    private int count;

    public ProductLineLevelProfit(int _count)
    {
        count = _count;
        arr = new BigInteger[count];
    }
    public BigInteger this[int index]
    {
        set
        {
            if(index >=0 && index < count )
            {
                arr[index] = value;
            }
        }
        get
        {
            if(index < 0 || index >= count )
            {
                return 0;
            }
            return arr[index];
        }
    }
}
