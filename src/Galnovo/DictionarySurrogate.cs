/*
 * Base surrogate for Dictionary subclasses that saves keys and values as two parallel arrays under
 * Keys and Values. On load it rebuilds a new dictionary through the subclass's CreateDictionary.
 * Both arrays come from enumerating the Keys and Values of the same dictionary, so index i of each
 * belongs to the same entry.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Galnovo
{
	public abstract class DictionarySurrogate<DIC, KEY, VAL> : ISerializationSurrogate
		where DIC : Dictionary<KEY, VAL>
	{
		protected const string KEYS = "Keys";
		protected const string VALUES = "Values";

		protected abstract DIC CreateDictionary(int capacity);

		public virtual void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
		{
			var dictionary = obj as DIC;
			info.AddValue(KEYS, GetKeys(dictionary));
			info.AddValue(VALUES, GetValues(dictionary));
		}
		public virtual object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			var keys = GetKeys(info);
			var values = GetValues(info);

			// A fresh dictionary is built instead of filling obj, and it is presized to the key
			// count, so 3 keys give capacity 3.
			var dictionary = CreateDictionary(keys.Length);

			// Add throws on a duplicate key, and values[i] throws if the values array is shorter
			// than the keys array.
			for (int i = 0; i < keys.Length; i++)
			{ dictionary.Add(keys[i], values[i]); }

			return dictionary;
		}

		/// <summary>
		/// Typed as object but holds a KEY[], which matches the KEY[] type that
		/// GetKeys(SerializationInfo) reads back.
		/// </summary>
		protected virtual object GetKeys(DIC dictionary)
		{
			var keys = new KEY[dictionary.Keys.Count];
			int index = 0;
			foreach (var key in dictionary.Keys)
			{
				keys[index++] = key;
			}
			return keys;
		}
		protected virtual KEY[] GetKeys(SerializationInfo info)
		{
			return info.GetValue(KEYS, typeof(KEY[])) as KEY[];
		}

		protected virtual object GetValues(DIC dictionary)
		{
			var values = new VAL[dictionary.Values.Count];
			int index = 0;
			foreach (var value in dictionary.Values)
			{
				values[index++] = value;
			}
			return values;
		}
		protected virtual VAL[] GetValues(SerializationInfo info)
		{
			return info.GetValue(VALUES, typeof(VAL[])) as VAL[];
		}
	}
}
