using System;
using System.Collections.Generic;

namespace MELVOLIN.Common.Framework
{
    /// <summary>
    /// Holds the application's contexts; the manager created last of each type is the one
    /// GetContextManager returns.
    /// </summary>
    public abstract class ContextManager : IContextManager
    {
        private static readonly Dictionary<Type, ContextManager> Managers = new Dictionary<Type, ContextManager>();

        protected ContextManager()
        {
            Managers[GetType()] = this;
        }

        public static T GetContextManager<T>() where T : ContextManager
        {
            ContextManager manager;
            return Managers.TryGetValue(typeof(T), out manager) ? (T)manager : null;
        }

        public abstract void Initialize();

        public virtual void Dispose()
        {
        }
    }
}
