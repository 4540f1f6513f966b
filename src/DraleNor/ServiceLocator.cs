using System;
using System.Collections.Generic;
using Utilites;

namespace DraleNor
{
    public interface IService
    {
        void Init();
        void Update();
        void FixedUpdate();
    }
    public interface IServiceLocator
    {
        /// <summary>
        /// GetService has no constraint to IService, so any type can be requested.
        /// </summary>
        T GetService<T>();
        void Update();
    }

    /// <summary>
    /// Services kept by the type they were added under. Init, Update and FixedUpdate reach every
    /// service that is an IService, in the order they were added.
    /// </summary>
    public class ServiceLocatorBase : IServiceLocator
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private readonly List<IService> _order = new List<IService>();

        public void AddService<T>(T service)
        {
            _services.Add(typeof(T), service);
            if (service is IService gameService)
            {
                _order.Add(gameService);
            }
        }

        /// <summary>
        /// A type never added gives its default value.
        /// </summary>
        public T GetService<T>()
        {
            return _services.TryGetValue(typeof(T), out var service) ? (T) service : default(T);
        }

        public void InitServices()
        {
            foreach (var service in _order)
            {
                service.Init();
            }
        }

        public void Update()
        {
            foreach (var service in _order)
            {
                service.Update();
            }
        }

        public void FixedUpdate()
        {
            foreach (var service in _order)
            {
                service.FixedUpdate();
            }
        }
    }
}
