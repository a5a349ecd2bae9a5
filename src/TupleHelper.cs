/// <summary>
/// Immutable pair, four-item and five-item tuples with value equality, plus a factory that infers
/// the pair's type arguments from its arguments. Each type compares items one by one with Equals
/// and requires the exact same runtime type in Equals(object). Each hashes by shifting Item1's hash
/// left five bits and adding it to an XOR of item hashes. The four- and five-item forms accept only
/// value types, so their items are never null.
/// </summary>
public static class TupleHelper
{
    public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
    {
        return new Tuple<T1, T2>(item1, item2);
    }
}

/// <summary>
/// This pair has no constraints, so either item may be a reference type.
/// </summary>
public class Tuple<T1, T2>
{
    public readonly T1 Item1;
    public readonly T2 Item2;

    public Tuple(T1 item1, T2 item2)
    {
        this.Item1 = item1;
        this.Item2 = item2;
    }

    public override string ToString()
    {
        return string.Format("({0}, {1})", Item1.ToString(), Item2.ToString());
    }

    #region Equality members

    public override int GetHashCode()
    {
        // Example: item hashes 3 and 5 give (3 << 5) + (3 ^ 5) = 96 + 6 = 102.
        return (Item1.GetHashCode() << 5) + (Item1.GetHashCode() ^ Item2.GetHashCode());  
    }
    
    public override bool Equals(object obj)
    { 
        // GetType must match exactly, so an instance of a derived class never equals a base
        // instance.
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }
        return Equals((Tuple<T1, T2>)obj);
    }

    public bool Equals(Tuple<T1, T2> other)
    { 
        // Items are compared with their own Equals, and the check stops at the first mismatch.
        if (!Item1.Equals(other.Item1)) 
        {
            return false;
        }
        if (!Item2.Equals(other.Item2))
        {
            return false;
        }
        
        return true;
    }
    #endregion
}

/// <summary>
/// Holds four value-type items; implementing IEquatable lets generic collections call the typed
/// Equals directly.
/// </summary>
public class Tuple<T1, T2, T3, T4> : System.IEquatable<Tuple<T1, T2, T3, T4>>
    where T1 : struct
    where T2 : struct
    where T3 : struct
    where T4 : struct
{
    public readonly T1 Item1;
    public readonly T2 Item2;
    public readonly T3 Item3;
    public readonly T4 Item4;

    public Tuple(T1 item1, T2 item2, T3 item3, T4 item4)
    {
        this.Item1 = item1;
        this.Item2 = item2;
        this.Item3 = item3;
        this.Item4 = item4;
    }

    public override string ToString()
    {
        // The strings are passed as an explicit object array to the params overload.
        return string.Format("({0}, {1}, {2}, {3})", 
            new object[] { Item1.ToString(), Item2.ToString(), Item3.ToString(), Item4.ToString() });
    }
    #region Equality members

    public override int GetHashCode()
    {
        // Only Item1 to Item3 feed the hash; tuples that differ only in Item4 share a hash, but
        // Equals still tells them apart.
        return (Item1.GetHashCode() << 5) + (Item1.GetHashCode() ^ Item2.GetHashCode() ^ Item3.GetHashCode());
    }

    public override bool Equals(object obj)
    {
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }
        return Equals((Tuple<T1, T2, T3, T4>)obj);
    }

    public bool Equals(Tuple<T1, T2, T3, T4> other)
    {
        if (!Item1.Equals(other.Item1))
        {
            return false;
        }
        if (!Item2.Equals(other.Item2))
        {
            return false;
        }
        if (!Item3.Equals(other.Item3))
        {
            return false;
        }
        if (!Item4.Equals(other.Item4))
        {
            return false;
        }

        return true;
    }
    #endregion
}

/// <summary>
/// Holds five value-type items and is built the same way as the four-item form.
/// </summary>
public class Tuple<T1, T2, T3, T4, T5> : System.IEquatable<Tuple<T1, T2, T3, T4, T5>>
    where T1 : struct
    where T2 : struct
    where T3 : struct
    where T4 : struct
    where T5 : struct
{
    public readonly T1 Item1;
    public readonly T2 Item2;
    public readonly T3 Item3;
    public readonly T4 Item4;
    public readonly T5 Item5;

    public Tuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
    {
        this.Item1 = item1;
        this.Item2 = item2;
        this.Item3 = item3;
        this.Item4 = item4;
        this.Item5 = item5;
    }

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2}, {3}, {4})",
            new object[] { Item1.ToString(), Item2.ToString(), Item3.ToString(), Item4.ToString(), Item5.ToString() });
    }

    #region Equality members

    public override int GetHashCode()
    {
        // All five items feed this hash, with Item1 also shifted left five bits and added.
        return (Item1.GetHashCode() << 5) + (Item1.GetHashCode() ^ Item2.GetHashCode() ^ Item3.GetHashCode() ^ Item4.GetHashCode() ^ Item5.GetHashCode());
    }

    public override bool Equals(object obj)
    {
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }
        return Equals((Tuple<T1, T2, T3, T4, T5>)obj);
    }

    public bool Equals(Tuple<T1, T2, T3, T4, T5> other)
    {
        if (!Item1.Equals(other.Item1))
        {
            return false;
        }
        if (!Item2.Equals(other.Item2))
        {
            return false;
        }
        if (!Item3.Equals(other.Item3))
        {
            return false;
        }
        if (!Item4.Equals(other.Item4))
        {
            return false;
        }
        if (!Item5.Equals(other.Item5))
        {
            return false;
        }

        return true;
    }
    #endregion
}
