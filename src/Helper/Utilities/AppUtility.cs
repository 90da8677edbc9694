/*
 * Finds types by reflection across every assembly loaded in the current AppDomain. One method
 * lists all types deriving from a given base, and the other builds an instance of each concrete
 * subclass of T found in named assemblies. Both methods skip an assembly entirely when its
 * GetTypes throws ReflectionTypeLoadException, so none of that assembly's types are returned. The
 * single-name instance overload wraps its name in an array and forwards it to the array overload.
 * Only assemblies already loaded at call time are searched.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Helper.Utilities
{
	public static class AppUtility
	{
        /// <summary>
        /// Obtains all the classes derived from the base class.
        /// </summary>
        public static Type[] GetAllSubClassOf(Type baseClass)
		{
			List<Type> classes = new List<Type>();
			
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
				foreach(Type type in types)
				{
                    // For an interface, IsAssignableFrom also matches derived interfaces and
                    // abstract implementers. The interface itself is excluded because it is
                    // assignable from itself.
                    if(baseClass.IsInterface)
                    {
                        if (baseClass.IsAssignableFrom(type) && type != baseClass)
                            classes.Add(type);
                    }
                    else
                    {
					    // IsSubclassOf is strict, so the base class itself is never added, while
					    // abstract subclasses are.
					    if(type.IsSubclassOf(baseClass))
						    classes.Add(type);
                    }
				}
			}
			
			return classes.ToArray();
		}

        /// <summary>
        /// Obtains the instances of all sub-classes that belongs to T within the specified assembly.
        /// </summary>
        public static T[] GetSubClassInstancesOf<T>(string assembly)
        {
            return GetSubClassInstancesOf<T>(new string[] { assembly });
        }

        /// <summary>
        /// Obtains the instances of all sub-classes that belongs to T within the specified assemblies.
        /// </summary>
        public static T[] GetSubClassInstancesOf<T> (string[] domain)
		{
			List<T> instances = new List<T>();

			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; ++i)
			{
				// The match is on the assembly's simple name, without version or culture, and
				// Array.IndexOf compares it case-sensitively.
				if (Array.IndexOf(domain, assemblies[i].GetName().Name) < 0)
					continue;

                Type[] types;
                try
                {
                    types = assemblies[i].GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
				for (int j = 0; j < types.Length; ++j)
				{
					// IsSubclassOf is false for interfaces, so an interface T yields an empty
					// array. Each concrete subclass needs a parameterless constructor, or
					// CreateInstance throws.
					if (types[j].IsSubclassOf(typeof(T)) && !types[j].IsAbstract)
					{
						instances.Add((T)Activator.CreateInstance(types[j]));
					}
				}
			}
			
			return instances.ToArray();
		}
	}
}
