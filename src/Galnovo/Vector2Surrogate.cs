/*
 * Serialization surrogate for Vector2 that writes its x and y floats by name and reads them back.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Galnovo
{
	[ASurrogate(typeof(Vector2Surrogate), typeof(Vector2))]
	public sealed class Vector2Surrogate : ISerializationSurrogate
	{
		public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
		{
			var vector2 = (Vector2)obj;
			info.AddValue("x", vector2.x);
			info.AddValue("y", vector2.y);
		}
		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			// Vector2 is a struct, so the unboxed value is a copy; the filled copy is boxed and
			// returned.
			var vector2 = (Vector2)obj;
			vector2.x = (float)info.GetValue("x", typeof(float));
			vector2.y = (float)info.GetValue("y", typeof(float));
			obj = vector2;
			return obj;
		}
	}
}
