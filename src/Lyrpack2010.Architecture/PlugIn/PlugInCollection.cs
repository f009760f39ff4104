using System;

using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Lyrpack2010.Architecture.PlugIn
{
	/// <summary>
	/// Holds one instance of each public concrete subclass of T that has a parameterless
	/// constructor, from T's own assembly (the built-ins) and from the plug-in assembly at
	/// AssemblySource when it exists. A plug-in whose constructor throws is left out.
	/// </summary>
	public abstract class PlugInCollection<T> : IEnumerable<T>, IDisposable
	{
		private readonly List<T> propPlugIns = new List<T>();

		protected PlugInCollection()
		{
			List<Type> types = FindPlugInTypes(typeof(T).Assembly);

			if (File.Exists(AssemblySource))
			{
				types.AddRange(FindPlugInTypes(Assembly.LoadFrom(AssemblySource)));
			}

			types.Sort(Sort);

			foreach (Type type in types)
			{
				try
				{
					propPlugIns.Add((T)Activator.CreateInstance(type));
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The full path of the plug-in assembly.
		/// </summary>
		public abstract String AssemblySource { get; }

		/// <summary>
		/// Orders the plug-in types before they are created, as a Comparison.
		/// </summary>
		protected virtual int Sort(Type a, Type b)
		{
			return 0;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return propPlugIns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public virtual void Dispose()
		{
			foreach (T plugIn in propPlugIns)
			{
				IDisposable disposable = plugIn as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		private static List<Type> FindPlugInTypes(Assembly assembly)
		{
			List<Type> types = new List<Type>();

			foreach (Type type in assembly.GetTypes())
			{
				if (type.IsPublic && !type.IsAbstract && type.IsSubclassOf(typeof(T)) && type.GetConstructor(Type.EmptyTypes) != null)
				{
					types.Add(type);
				}
			}

			return types;
		}
	}
}
