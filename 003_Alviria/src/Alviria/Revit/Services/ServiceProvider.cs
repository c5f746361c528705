/*
 * Keeps one registry of services for the whole process, keyed by each service's runtime type.
 */
using System;
using System.Collections.Generic;

namespace Alviria.Revit.Services
{
	// Holds one instance of each service type for the whole add-in.
	public sealed class ServiceProvider
	{
		private static readonly ServiceProvider _instance = new ServiceProvider();
		private readonly Dictionary<Type, IServiceBase> _services = new Dictionary<Type, IServiceBase>();

		public static ServiceProvider Instance
		{
			get { return _instance; }
		}

		public void AddService(IServiceBase service)
		{
			// Registering again with the same runtime type replaces the earlier service.
			_services[service.GetType()] = service;
		}

		public T GetService<T>() where T : class, IServiceBase
		{
			IServiceBase service;
			// Only an exact type match is found, so asking for an interface or base type returns
			// null.
			return _services.TryGetValue(typeof(T), out service) ? (T)service : null;
		}
	}
}
