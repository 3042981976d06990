using System.Collections.Generic;
using System.Linq;

namespace GalriTia.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A uniformly random element, or the default value when the sequence is empty.
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> source)
        {
            IList<T> items = source as IList<T> ?? source.ToList();
            if (items.Count == 0)
            {
                return default(T);
            }

            return items[UnityEngine.Random.Range(0, items.Count)];
        }
    }
}
