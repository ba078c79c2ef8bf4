using System.Configuration;

namespace TraceBoard.Core
{
    /// <summary>
    /// A named type: an item of the modules, services, activities and plugins sections
    /// (&lt;add name="..." type="Namespace.Class, Assembly" /&gt;).
    /// </summary>
    public class TypeElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get { return (string)this["type"]; }
        }
    }

    /// <summary>
    /// An IJHandler that answers the request with protocol id Id (&lt;add name="..." id="..." type="..." /&gt;).
    /// </summary>
    public class HandlerElement : TypeElement
    {
        [ConfigurationProperty("id", IsRequired = true)]
        public int Id
        {
            get { return (int)this["id"]; }
        }
    }

    /// <summary>
    /// A controller and its routes: &lt;controller name="Watcher" type="..."&gt;&lt;action id="1" name="Ping" /&gt;&lt;/controller&gt;.
    /// </summary>
    public class ActionCollection : ConfigurationElementCollection
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get { return (string)this["type"]; }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "action"; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ActionElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ActionElement)element).Id;
        }
    }

    /// <summary>
    /// One route: the request protocol id (rpid) and the name of the action method that answers it.
    /// </summary>
    public class ActionElement : ConfigurationElement
    {
        [ConfigurationProperty("id", IsRequired = true, IsKey = true)]
        public int Id
        {
            get { return (int)this["id"]; }
        }

        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }
    }

    /// <summary>
    /// How a push (its id in Name) is kept for a connection that reconnects:
    /// &lt;rule name="210006" type="Last"&gt;&lt;add id="210007" /&gt;&lt;/rule&gt;. The items are the other push
    /// ids the rule replaces (Last) or removes (Remove); see MessageBuffer.
    /// </summary>
    public class RuleCollection : ConfigurationElementCollection
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        public RuleTypes Type
        {
            get { return (RuleTypes)this["type"]; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new RuleElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RuleElement)element).Id;
        }
    }
}
