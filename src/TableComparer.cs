/*
 * Orders records ascending by Index, matching Table.SortRecords, so Table.Get's binary search can
 * find them in the sorted array.
 */
using System.Collections.Generic;

public class TableComparer : IComparer<TRFoundation>
{
    public int Compare(TRFoundation tr1, TRFoundation tr2)
    {
        if (tr1.Index < tr2.Index)
            return -1;
        else if (tr1.Index > tr2.Index)
            return 1;
        return 0;
    }
}
