using System;
using System.Collections.Generic;

namespace Pro.Common.ServiceManager
{
    /// <summary>The program's shared services, one instance per interface.</summary>
    public static class ServiceManager
    {
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static void RegisterInstance<T>(T instance)
        {
            lock (Instances)
            {
                Instances[typeof(T)] = instance;
            }
        }

        /// <summary>The registered instance; null when none is.</summary>
        public static T GetInstance<T>()
        {
            lock (Instances)
            {
                return Instances.TryGetValue(typeof(T), out var instance) ? (T)instance : default;
            }
        }
    }
}
