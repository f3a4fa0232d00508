/*
 * Serialization surrogate for Color that stores its four float channels under the names r, g, b
 * and a, and restores them on load.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Galnovo
{
	[ASurrogate(typeof(ColorSurrogate), typeof(Color))]
	internal sealed class ColorSurrogate : ISerializationSurrogate
	{
		public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
		{
			var color = (Color)obj;
			info.AddValue("r", color.r);
			info.AddValue("g", color.g);
			info.AddValue("b", color.b);
			info.AddValue("a", color.a);
		}
		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			// Color is a struct, so the unboxed value is a copy; the filled copy is boxed again
			// and returned as the deserialized object.
			var color = (Color)obj;
			color.r = (float)info.GetValue("r", typeof(float));
			color.g = (float)info.GetValue("g", typeof(float));
			color.b = (float)info.GetValue("b", typeof(float));
			color.a = (float)info.GetValue("a", typeof(float));
			obj = color;
			return obj;
		}
	}
}
