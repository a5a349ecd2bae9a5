/*
 * Provides an integer-sum extension over sequences of reference types, plus shared per-type empty
 * list and array instances.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
/*================================================================
	Extended List
================================================================*/
public static class ListHelper
{
    /// <summary>
    /// This nested Func shadows System.Func inside ListHelper, so Sum2's selector must take a class
    /// and return a struct.
    /// </summary>
    public delegate TResult Func<in T, out TResult>(T arg) where T : class where TResult : struct;

    public static int Sum2<T>(this IEnumerable<T> source, Func<T, int> selector) where T : class
    {
        int result = 0;
        foreach (T element in source)
        {
            result += selector(element);
        }
        return result;
    }
}
public static class EmptyList<T>
{
    /// <summary>
    /// One instance per element type is shared by every caller that reads Value.
    /// </summary>
    public static readonly List<T> Value = new List<T>();
}

public static class EmptyArray<T>
{
    public static readonly T[] Value = new T[] { };
}

public static class StringHelper
{
    public static readonly string[] EmptyArray = new string[] { };
}
/*================================================================
	Extended List
================================================================*/
