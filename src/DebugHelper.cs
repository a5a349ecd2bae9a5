/*
 * Wraps Unity logging so that the calls exist only in editor builds.
 */
using UnityEngine;
using System.Diagnostics;

public class DebugHelper
{
    /// <summary>
    /// Because of Conditional, calls to these methods, including the evaluation of their arguments,
    /// are removed at compile time unless UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    /**
     * Just check condition is false...
     */
	[Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string desc = "")
    {
        // These assertions only log an error and never stop execution.
        if (!condition)
        {
            UnityEngine.Debug.LogError("[Assert]" + desc);
        }
    }

	[Conditional("UNITY_EDITOR")]
    public static void AssertNotNull(object obj, string desc = "")
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("[AssertNotNull]" + desc);
        }
    }
}
