/*
 * Runs action on each item of any sequence, in enumeration order; an exception thrown by action
 * ends the loop.
 */
using System;
using System.Collections.Generic;

namespace MELVOLIN.Common.Extension
{
    public static class EnumerableExtension
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
