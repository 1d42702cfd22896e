// Stand-in for ProBuilder2.Common.pbUtil (ProBuilder 2): the collection helpers src calls.
using System;
using System.Collections.Generic;

namespace ProBuilder2.Common
{
    public static class pbUtil
    {
        public static IEnumerable<T> DistinctBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            HashSet<TKey> seen = new HashSet<TKey>();
            foreach (T item in source)
            {
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }

        public static T[] RemoveAt<T>(T[] array, int index)
        {
            if (index < 0 || index >= array.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            T[] result = new T[array.Length - 1];
            Array.Copy(array, 0, result, 0, index);
            Array.Copy(array, index + 1, result, index, array.Length - index - 1);
            return result;
        }
    }
}
