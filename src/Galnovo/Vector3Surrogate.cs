/*
 * Serialization surrogate for Vector3 that stores its x, y and z floats by name and restores them
 * on load.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Galnovo
{
	[ASurrogate(typeof(Vector3Surrogate), typeof(Vector3))]
	public sealed class Vector3Surrogate : ISerializationSurrogate
	{
		public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
		{
			var vector3 = (Vector3)obj;
			info.AddValue("x", vector3.x);
			info.AddValue("y", vector3.y);
			info.AddValue("z", vector3.z);
		}
		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			// Vector3 is a value type, so the cast gives a copy; the deserialized result is the
			// returned boxed copy, not obj.
			var vector3 = (Vector3)obj;
			vector3.x = (float)info.GetValue("x", typeof(float));
			vector3.y = (float)info.GetValue("y", typeof(float));
			vector3.z = (float)info.GetValue("z", typeof(float));
			obj = vector3;
			return obj;
		}
	}
}
