/*
 * Stores members assigned through dynamic syntax in a dictionary keyed by lowercased name, so
 * setting Foo then reading foo returns the same value.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class DynamicParam : DynamicObject
    {
        private Dictionary<string, dynamic> dictionary = new Dictionary<string, dynamic>();

        public int Count
        {
            get
            {
                return dictionary.Count;
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out dynamic result)
        {
            // An unset name returns false, which makes the runtime binder throw.
            string name = binder.Name.ToLower();

            return dictionary.TryGetValue(name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, dynamic value)
        {
            // Reassigning a name overwrites it.
            dictionary[binder.Name.ToLower()] = value;

            return true;
        }
    }
}
