// Stand-in for the maker's helpers library (namespace Helpers), which no package registry serves:
// tests an array for a value.
using System;

namespace Helpers
{
    public static class ArrayExtension
    {
        /// <summary>
        /// True when any element of the array equals value.
        /// </summary>
        public static bool IfAny<T>(this T[] array, T value)
        {
            return Array.IndexOf(array, value) >= 0;
        }
    }
}
