/*
 * Wraps a supplied formatter so game state is written to and read from one stream, with a
 * type-checking binder and attribute-declared surrogates installed at construction. The surrogate
 * map is found once by reflection over this assembly and kept in a static field, which the binder
 * also consults when deciding which types a save may name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galnovo
{
	//Formatters can be specified for writing and reading game state.  Using an abstracted formatter allows for seamless integration if one should require changing
	public class SaveFormatter : ISaveFormatter
	{
		/// <summary>
		/// Null until the first GetSurrogates call, then shared by every instance and by the
		/// binder.
		/// </summary>
		private static Dictionary<Type, ISerializationSurrogate> ms_surrogates;

		private IFormatter m_formatter;
		private Stream m_stream;

		public SerializationBinder Binder
		{
			get { return m_formatter.Binder; }
			set { m_formatter.Binder = value; }
		}
		public StreamingContext Context
		{
			get { return m_formatter.Context; }
			set { m_formatter.Context = value; }
		}
		public ISurrogateSelector SurrogateSelector
		{
			get { return m_formatter.SurrogateSelector; }
			set { m_formatter.SurrogateSelector = value; }
		}
		public Stream Stream
		{
			get { return m_stream; }
			set { m_stream = value; }
		}

		public SaveFormatter(IFormatter formatter, Stream stream = null)
		{
			Stream = stream;
			m_formatter = formatter;
			// Assigning Binder later through the property replaces this type check.
			m_formatter.Binder = new SaveBinder();
			var surrogates = GetSurrogates();
			if (surrogates != null)
			{
				var surrogateSelector = new SurrogateSelector();
				foreach (var kvp in surrogates)
				{
					// The surrogate is registered for every context state, so it applies whatever
					// Context the formatter carries.
					surrogateSelector.AddSurrogate(kvp.Key, new StreamingContext(StreamingContextStates.All), kvp.Value);
				}
				m_formatter.SurrogateSelector = surrogateSelector;
			}
		}

		public T Deserialize<T>()
		{
			return (T)m_formatter.Deserialize(m_stream);
		}

		public void Serialize(object graph)
		{
			m_formatter.Serialize(m_stream, graph);
		}

		private static Dictionary<Type, ISerializationSurrogate> GetSurrogates()
		{
			if (ms_surrogates == null)
			{
				ms_surrogates = new Dictionary<Type, ISerializationSurrogate>();

				foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
				{
					// Inherited attributes count, and a second attribute naming the same
					// TargetType makes Add throw; each SurrogateType needs a parameterless
					// constructor.
					var attributes = type.GetCustomAttributes(typeof(ASurrogateAttribute), true) as ASurrogateAttribute[];
					for (int i = 0; i < attributes.Length; i++)
					{ ms_surrogates.Add(attributes[i].TargetType, Activator.CreateInstance(attributes[i].SurrogateType) as ISerializationSurrogate); }
				}
			}
			return ms_surrogates;
		}

		//A save holds the game's own types, the values its surrogates write, and system values and generic collections of these: a file naming any other type is refused before it is built
		private class SaveBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Type.GetType returns null for a name it cannot resolve, which is refused below
				// like a disallowed type.
				var type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
				if (type == null || !IsSaveType(type))
				{ throw new SerializationException(string.Format("{0}: type '{1}' is not a save type", typeof(SaveFormatter).Name, typeName)); }
				return type;
			}

			private static bool IsSaveType(Type type)
			{
				// Arrays are judged by their element, so int[] passes because int is a core value
				// type.
				if (type.IsArray)
				{ return IsSaveType(type.GetElementType()); }
				// A generic type passes only if every argument does: List<string> passes, while
				// Dictionary<string, Stream> fails because Stream is a core reference type other
				// than string or object.
				if (type.IsGenericType && !type.GetGenericArguments().All(IsSaveType))
				{ return false; }
				if (type.Namespace == "System.Collections.Generic")
				{ return true; }
				if (type.Assembly == typeof(object).Assembly)
				{ return type.IsValueType || type == typeof(string) || type == typeof(object); }
				return type.Assembly == typeof(SaveFormatter).Assembly || GetSurrogates().ContainsKey(type);
			}
		}
	}
}
