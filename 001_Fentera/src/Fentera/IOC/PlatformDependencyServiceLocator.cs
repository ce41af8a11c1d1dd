/*
 * Resolves service interfaces to platform-specific classes found by reflection. The static
 * constructor scans the executing assembly once for DependencyServiceAttribute and builds two
 * maps: one for classes matching the running platform and one for fallback classes with no
 * platform. Get then creates one instance per requested type on first use and caches it, so later
 * calls return the same object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Fentera.IOC
{
	public static class PlatformDependencyServiceLocator
	{
		/// <summary>
		/// Holds one created instance per requested type; filled lazily by Get.
		/// </summary>
		private static Dictionary<Type, object> s_services = new Dictionary<Type, object>();
		private static Dictionary<Type, Type> s_platformDependencyServices = new Dictionary<Type, Type>();
		/// <summary>
		/// Holds the fallback classes, registered from attributes that list no platforms.
		/// </summary>
		private static Dictionary<Type, Type> s_nullPlatformDependencyServices = new Dictionary<Type, Type>();

		static PlatformDependencyServiceLocator()
		{
			Initialize();
		}

		/// <summary>
		/// The lookup order is cache, then current-platform class, then fallback class. For
		/// example, a service registered for this platform and also with no platforms resolves to
		/// the platform class.
		/// </summary>
		public static T Get<T>()
		{
			object service = null;
			if( s_services.TryGetValue( typeof( T ), out service ) )
			{
				return ( T ) service;
			}

			Type serviceType;
			if( s_platformDependencyServices.TryGetValue( typeof( T ), out serviceType ) )
			{
				// Activator.CreateInstance needs a public parameterless constructor on the
				// registered class; otherwise it throws.
				T existantService = ( T ) Activator.CreateInstance( serviceType );
				s_services.Add( typeof( T ), existantService );
				return existantService;
			}
			
			if( s_nullPlatformDependencyServices.TryGetValue( typeof( T ), out serviceType ) )
			{
				T existantService = ( T ) Activator.CreateInstance( serviceType );
				s_services.Add( typeof( T ), existantService );
				return existantService;
			}
			
			Debug.LogErrorFormat( "Could not resolve service: {0} on current platform: {1}", typeof( T ), Application.platform );
			// Returns null for reference types. Nothing is cached here, so each later call for the
			// same unresolved type logs the error again.
			return default( T );
		}

		private static void Initialize()
		{
			RuntimePlatform platform = Application.platform;
			Assembly assembly = Assembly.GetExecutingAssembly();

			foreach( Type type in assembly.GetTypes() )
			{
                // Passing true also reads inherited attributes, so a subclass of a marked class
                // registers for the same service too.
                DependencyServiceAttribute[] attributes = ( DependencyServiceAttribute[] ) type.GetCustomAttributes( typeof( DependencyServiceAttribute ), true );
				for( int i = 0; i < attributes.Length; ++i )
				{
					for( int j = 0; j < attributes[ i ].Platforms.Length; ++j )
					{
						if( attributes[ i ].Platforms[ j ] == platform )
						{
							// The first class found for a service wins. Later ones are logged and
							// ignored, and their order follows what GetTypes returns.
							if( !s_platformDependencyServices.ContainsKey( attributes[ i ].ServiceType ) )
							{
								s_platformDependencyServices.Add( attributes[ i ].ServiceType, type );
							}
							else
							{
								Debug.LogErrorFormat( "Failed to register type: {0} as dependency service for interface: {1}. Has already been registered by type: {2}", type, attributes[ i ].ServiceType, s_platformDependencyServices[ attributes[ i ].ServiceType ] );
							}
						}
					}

					// No platforms means the class is the fallback. A class whose attribute lists
					// platforms is never a fallback, even when none of them match.
					if( attributes[ i ].Platforms.Length == 0 )
					{
						if( !s_nullPlatformDependencyServices.ContainsKey( attributes[ i ].ServiceType ) )
						{
							s_nullPlatformDependencyServices.Add( attributes[ i ].ServiceType, type );
						}
						else
						{
							Debug.LogErrorFormat( "Failed to register type: {0} as null/default dependency service for interface: {1}. Has already been registered by type: {2}", type, attributes[ i ].ServiceType, s_nullPlatformDependencyServices[ attributes[ i ].ServiceType ] );
						}
					}
				}
			}
		}
	}
}
