/*
 * Defines System.Configuration types that turn configuration sections into typed objects. Four
 * classes are keyed collections: for each item it parses, the framework calls CreateNewElement to
 * build the item and GetElementKey to index it by the item's Name, and each indexer looks items up
 * by that key. Two of them hold a further collection per item, which gives nested configuration.
 * The last two classes are single elements with one required attribute each.
 */
using System.Configuration;
using TraceBoard.Core.Utility;
using System.Net.Sockets;
using TraceBoard.Core.Interface;
using TraceBoard.Core.Service;
using TraceBoard.Core.Objects;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace TraceBoard.Core
{
    public class HandlerCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Returns null when no item has this key, because BaseGet yields null for a missing key.
        /// It also returns null when the stored item is not a HandlerElement, because the as cast
        /// yields null on a type mismatch.
        /// </summary>
        public HandlerElement this[object key]
        {
            get
            {
                return BaseGet(key) as HandlerElement;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new HandlerElement();
        }

        /// <summary>
        /// Items are keyed by their Name text, and indexer lookups use that text. The direct cast
        /// throws InvalidCastException if an element of another type ever reaches here.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((HandlerElement)element).Name;
        }
    }

    public class NameValueCollection : ConfigurationElementCollection
    {

        public TypeElement this[object key]
        {
            get
            {
                return BaseGet(key) as TypeElement;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TypeElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TypeElement)element).Name;
        }
    }

    /// <summary>
    /// Each controller entry is parsed into a whole ActionCollection, so this collection holds one
    /// nested keyed collection per controller, looked up by that collection's Name.
    /// </summary>
    [ConfigurationCollection (typeof(ActionCollection), AddItemName="controller", CollectionType= ConfigurationElementCollectionType.AddRemoveClearMapAlternate)]
    public class ControllerCollection : ConfigurationElementCollection 
    {
         [ConfigurationProperty("controllers", IsRequired = false)]
        public ActionCollection this[object key]
        {
            get
            {
                return BaseGet(key) as ActionCollection;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ActionCollection();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ActionCollection)element).Name;
        }
    }

    public class LogElement : ConfigurationElement
    {
        /// <summary>
        /// Marked required, so loading a section that lacks the file attribute fails with a
        /// configuration error instead of leaving FileName empty.
        /// </summary>
        [ConfigurationProperty("file", IsRequired = true)]
        public string FileName
        {
            get
            {
                return (string)this["file"];
            }
            set
            {
                this["file"] = value;
            }
        }
    }

    [ConfigurationCollection(typeof(ActionCollection), AddItemName = "rule", CollectionType = ConfigurationElementCollectionType.AddRemoveClearMapAlternate)]
    public class BufferRulesCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Each rule entry becomes a RuleCollection keyed by its Name, and an unknown name gives
        /// null.
        /// </summary>
        [ConfigurationProperty("messageBufferRules", IsRequired = false)]
        public RuleCollection this[object key]
        {
            get
            {
                return BaseGet(key) as RuleCollection;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new RuleCollection();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RuleCollection)element).Name;
        }
    }

    public class RuleElement : ConfigurationElement
    {
        /// <summary>
        /// Required and typed as int, so the attribute text must convert to an integer when the
        /// section loads, and the getter's cast relies on that conversion.
        /// </summary>
        [ConfigurationProperty("id", IsRequired = true)]
        public int Id
        {
            get
            {
                return (int)this["id"];
            }
            set
            {
                this["id"] = value;
            }
        }
    }
}
