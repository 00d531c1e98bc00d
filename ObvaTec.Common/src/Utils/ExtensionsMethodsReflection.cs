/*
 * Reflection extensions that walk a type's base-class chain and call the protected
 * Object.MemberwiseClone through a runtime method lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ObvaTec.Common.Utils
{
	public static class ExtensionsMethodsReflection
	{
		/// <summary>
		/// Gets the type of the parent.
		/// </summary>
		/// <returns>The parent type.</returns>
		/// <param name="childType">Child type.</param>
		public static List<Type> GetParentTypes(this Type childType)
		{
			// Recursive: the list starts with the type itself and ends with Object. For example, a
			// class deriving directly from Object gives [that class, Object].
			List<Type> typeInheritanceTree = new List<Type>();
			typeInheritanceTree.Add(childType);
			if (childType.GetTypeInfo().BaseType != null) {
				typeInheritanceTree.AddRange(childType.GetTypeInfo().BaseType.GetParentTypes());

			}
			return typeInheritanceTree;
		}

		/// <summary>
		/// Members the wise clone.
		/// </summary>
		/// <returns>The wise clone.</returns>
		/// <param name="obj">Object.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T MemberwiseClone<T>(this T obj) where T : new()
		{
			// Invokes the first runtime method named MemberwiseClone, which makes a shallow copy.
			// default(T) is returned only if no such method is found.
			MethodInfo memberwiseClone = obj.GetType().GetRuntimeMethods().FirstOrDefault(x => x.Name == "MemberwiseClone");
			if (memberwiseClone != null)
			{
				return (T)memberwiseClone.Invoke(obj, null);
			}
			return default(T);
		}
	}
}
