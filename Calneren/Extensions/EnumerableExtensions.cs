using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Calneren.Extensions
{
    /// <summary>
    /// Extensions of <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action for each item.
        /// </summary>
        public static void ForEachInEnumerable<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var item in enumerable) action.Invoke(item);
        }

        /// <summary>
        /// Copies the items into a new <see cref="ObservableCollection{T}"/>.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerable)
        {
            return new ObservableCollection<T>(enumerable);
        }
    }
}
