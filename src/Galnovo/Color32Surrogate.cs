/*
 * Serialization surrogate for Color32 that writes its four byte channels under the names r, g, b
 * and a, and reads them back.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Galnovo
{
	[ASurrogate(typeof(Color32Surrogate), typeof(Color32))]
	public sealed class Color32Surrogate : ISerializationSurrogate
	{
		public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
		{
			var color = (Color32)obj;
			info.AddValue("r", color.r);
			info.AddValue("g", color.g);
			info.AddValue("b", color.b);
			info.AddValue("a", color.a);
		}
		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			// Color32 is a struct, so the cast makes a copy; the edited copy is boxed and
			// returned, and the caller gets the result only from the return value, not from obj.
			var color = (Color32)obj;
			color.r = (byte)info.GetValue("r", typeof(byte));
			color.g = (byte)info.GetValue("g", typeof(byte));
			color.b = (byte)info.GetValue("b", typeof(byte));
			color.a = (byte)info.GetValue("a", typeof(byte));
			obj = color;
			return obj;
		}
	}
}
