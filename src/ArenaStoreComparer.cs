using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders exchange items for the arena store. Items with remaining exchanges (extime &gt; 0) come
/// before exhausted ones, and within each group a higher exid comes first. Instance returns one
/// shared comparer, created on first use.
/// </summary>
public class ArenaStoreComparer : IComparer
{
    private static ArenaStoreComparer mInstance = null;
    public int Compare(object objA, object objB)
    {

        int returnVailue = 0;
        if ((objA as ArenaExchangeListValue).extime > 0 && (objB as ArenaExchangeListValue).extime == 0)
        {
            return -1;
        }
        if ((objA as ArenaExchangeListValue).extime == 0 && (objB as ArenaExchangeListValue).extime > 0)
        {
            return 1;
        }
        if (returnVailue == 0)
        {
            // For example, exids 5 and 9 that are both available compare as 9.CompareTo(5) = 1, so
            // 9 sorts first.
            returnVailue = (objB as ArenaExchangeListValue).exid.CompareTo((objA as ArenaExchangeListValue).exid);
        }
        return returnVailue;
    }

    public static ArenaStoreComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ArenaStoreComparer();
            }
            return mInstance;
        }
    }
}
