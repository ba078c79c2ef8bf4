using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using TraceBoard.Core.Exceptions;

namespace TraceBoard.Core
{
    /// <summary>
    /// Creates the objects a section of named types lists (activities, plugins, modules, services).
    /// </summary>
    public class ConfigContainer
    {
        private NameValueCollection _types;
        private string _section;

        public ConfigContainer(JAppConfig config, string section)
        {
            this._section = section;
            this._types = config.GetTypes(section);
            if (this._types == null)
            {
                throw new CoreSystemException(ApplicationErrorCode.Config, "No section <" + section + "> in <" + JAppConfig.SectionName + ">");
            }
        }

        /// <summary>
        /// A new instance of the type listed under name, or default(T) when the section lists none.
        /// </summary>
        public T Resove<T>(string name)
        {
            TypeElement element = this._types[name];
            if (element == null)
            {
                return default(T);
            }
            return (T)Create(element);
        }

        public T[] GetItems<T>()
        {
            List<T> items = new List<T>();
            foreach (TypeElement element in this._types)
            {
                items.Add((T)Create(element));
            }
            return items.ToArray();
        }

        internal static object Create(string typeName)
        {
            try
            {
                return Activator.CreateInstance(Type.GetType(typeName, true));
            }
            catch (TargetInvocationException ex)
            {
                // What the constructor threw (a LicenseException among others), not the wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private object Create(TypeElement element)
        {
            return Create(element.Type);
        }
    }
}
