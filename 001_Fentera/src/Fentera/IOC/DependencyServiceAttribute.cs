/*
 * Marks a class as the implementation of ServiceType on the listed platforms. An empty platform
 * list makes the class the fallback used on any platform.
 */
using System;
using UnityEngine;

namespace Fentera.IOC
{
	[ AttributeUsage( AttributeTargets.Class ) ]
	public class DependencyServiceAttribute : System.Attribute
	{
		public readonly Type ServiceType;
		public readonly RuntimePlatform[] Platforms;

		public DependencyServiceAttribute( Type a_serviceType, params RuntimePlatform[] a_platforms )
		{
			Platforms = a_platforms;
			ServiceType = a_serviceType;
		}
	}
}
