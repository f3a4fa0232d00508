using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galnovo
{
	//Formatters can be specified for writing and reading game state.  Using an abstracted formatter allows for seamless integration if one should require changing
	public class SaveFormatter : ISaveFormatter
	{
		/// <summary>
		/// Built once and shared by every SaveFormatter instance.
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
			var surrogates = GetSurrogates();
			if (surrogates != null)
			{
				var surrogateSelector = new SurrogateSelector();
				foreach (var kvp in surrogates)
				{
					// StreamingContextStates.All lets each surrogate apply under any context the
					// formatter uses.
					surrogateSelector.AddSurrogate(kvp.Key, new StreamingContext(StreamingContextStates.All), kvp.Value);
				}
				m_formatter.SurrogateSelector = surrogateSelector;
			}
		}

		public T Deserialize<T>()
		{
			// The cast throws if the next object in the stream is not a T.
			return (T)m_formatter.Deserialize(m_stream);
		}

		public void Serialize(object graph)
		{
			m_formatter.Serialize(m_stream, graph);
		}

		/// <summary>
		/// Scans only the executing assembly. Surrogate types need a public parameterless
		/// constructor for Activator.CreateInstance.
		/// </summary>
		private static Dictionary<Type, ISerializationSurrogate> GetSurrogates()
		{
			if (ms_surrogates == null)
			{
				ms_surrogates = new Dictionary<Type, ISerializationSurrogate>();

				foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
				{
					// A second surrogate for the same target type makes Dictionary.Add throw.
					var attributes = type.GetCustomAttributes(typeof(ASurrogateAttribute), true) as ASurrogateAttribute[];
					for (int i = 0; i < attributes.Length; i++)
					{ ms_surrogates.Add(attributes[i].TargetType, Activator.CreateInstance(attributes[i].SurrogateType) as ISerializationSurrogate); }
				}
			}
			return ms_surrogates;
		}
	}
}
