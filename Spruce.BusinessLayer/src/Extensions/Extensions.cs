using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Spruce.BusinessLayer.Extensions
{
    public static class JsonExtensions
    {
        /// <summary>
        /// Newtonsoft JSON of the object, for logs.
        /// </summary>
        public static string ToJsonNs(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T FromJsonNs<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public static class CollectionExtensions
    {
        public static TValue GetOrReturnDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Two null sequences are equal; a null and a non-null one are not.
        /// </summary>
        public static bool SequenceEqualNullSafe<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }

            return first.SequenceEqual(second);
        }
    }
}
