/*
 * Holds a min and max of a comparable type and tests whether a value lies between them, with both
 * bounds included.
 */
using System;

/*
 * Class: SimpleRange
 * Description: This class is only intended for calculation debuging purpose.
 */
public class SimpleRange<T> where T : System.IComparable
{
    #region Member Fields & Properties
    private T _max;
    private T _min;

    public SimpleRange()
    {
    }

    public SimpleRange(T min, T max)
    {
        _min = min;
        _max = max;
    }

    public T Max
    {
        get
        {
            return this._max;
        }
        set
        {
            this._max = value;
        }
    }

    public T Min
    {
        get
        {
            return this._min;
        }
        set
        {
            this._min = value;
        }
    }
    #endregion


    public override string ToString()
    {
        return string.Format("(Min: {0}, Max: {1})", Min, Max);
    }

    public bool IsInRange(T value)
    {
        // A value is strictly inside when it compares above Min and Max compares above it, with
        // CompareTo expected to return exactly 1 for greater.
        if (value.CompareTo(Min) == 1)
        {
            if (Max.CompareTo(value) == 1)
            {
                return true;
            }
        }

        // Bounds count as in range: with Min 1 and Max 5, a value of 5 returns true here, while 6
        // returns false.
        if (value.Equals(Min) || value.Equals(Max))
        {
            return true;
        }

        return false;
    }
}
