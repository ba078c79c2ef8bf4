/*
 * Tags and control properties read from a .pptx part, by name; a name that is not there reads as
 * the default value (null for strings) instead of failing.
 */
using System.Collections.Generic;

namespace PPTLibEx
{
    public class CustomTags<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}
