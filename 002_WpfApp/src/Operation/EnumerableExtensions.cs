/*
 * Runs a given action on every item of a sequence, in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace WpfApp
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs action on each item.</summary>
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            // The sequence is enumerated once; an exception thrown by the action stops the
            // remaining items.
            foreach (T item in items) action(item);
        }
    }
}
