/*
 * Extension helpers that replace if/else branches and index loops with delegate calls, used by the
 * HTTP listener and remote logging code.
 */
using System;
using System.Collections.Generic;

public static class Extensions
{
    /// <summary>
    /// Null actions are skipped, so passing only TRUE does nothing when b is false.
    /// </summary>
    public static void IsTrueTodo(this bool b, Action TRUE, Action FALSE = null)
    {
        if (b)
        {
            TRUE?.Invoke();
        }
        else
        {
            FALSE?.Invoke();
        }
    }

    public static void IsNullTodo(this object obj, Action NULL, Action NOTNULL = null)
    {
        if (obj == null)
        {
            NULL?.Invoke();
        }
        else
        {
            NOTNULL?.Invoke();
        }
    }

    /// <summary>
    /// Passes the index, not the element; a null array throws before any call.
    /// </summary>
    public static void ForEach(this object[] obj, Action<int> indexAction)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            indexAction(i);
        }
    }

    public static bool IsZeroLength(this object[] obj)
    {
        if (obj.Length == 0)
            return true;
        else
            return false;
    }

    public static bool IsZeroCount<T>(this List<T> list)
    {
        if (list.Count == 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// The count is reread on each pass, so items added by indexAction are also visited.
    /// </summary>
    public static void ForEach<T>(this List<T> list, Action<int> indexAction)
    {
        for (int i = 0; i < list.Count; i++)
        {
            indexAction(i);
        }
    }
}
