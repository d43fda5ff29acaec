using System;
using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// Registry of the services of each platform
    /// </summary>
    public static class GlobalServices
    {
        private static readonly Dictionary<string, List<GlobalService>> ms_services = new Dictionary<string, List<GlobalService>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Registers a service of the platform
        /// </summary>
        /// <param name="platform">Platform name</param>
        /// <param name="service">Service</param>
        public static void Register(string platform, GlobalService service)
        {
            if (string.IsNullOrEmpty(platform))
                throw new ArgumentNullException("platform");
            if (ReferenceEquals(service, null))
                throw new ArgumentNullException("service");
            lock (ms_services)
            {
                List<GlobalService> services;
                if (!ms_services.TryGetValue(platform, out services))
                    ms_services.Add(platform, services = new List<GlobalService>());
                services.Insert(0, service);
            }
        }

        /// <summary>
        /// Gets the service of type T registered for the platform, the one registered last first
        /// </summary>
        /// <typeparam name="T">Type of the service</typeparam>
        /// <param name="platform">Platform name</param>
        /// <returns>Service</returns>
        public static T Get<T>(string platform) where T : GlobalService
        {
            lock (ms_services)
            {
                List<GlobalService> services;
                if (!ReferenceEquals(platform, null) && ms_services.TryGetValue(platform, out services))
                    foreach (GlobalService service in services)
                        if (service is T)
                            return (T)service;
            }
            throw new Exception(string.Format("Service '{0}' is not registered for platform '{1}'", typeof(T).Name, platform));
        }
    }
}
