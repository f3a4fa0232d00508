/*
 * Serialization surrogate for Quaternion that writes its x, y, z and w floats by name and reads
 * them back in the same form.
 */
using System.Runtime.Serialization;
using UnityEngine;

namespace Galnovo
{
	[ASurrogate(typeof(QuaternionSurrogate), typeof(Quaternion))]
	internal sealed class QuaternionSurrogate : ISerializationSurrogate
	{
		public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
		{
			var quaternion = (Quaternion)obj;
			info.AddValue("x", quaternion.x);
			info.AddValue("y", quaternion.y);
			info.AddValue("z", quaternion.z);
			info.AddValue("w", quaternion.w);
		}
		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
			// Quaternion is a value type, so the cast gives a copy; the filled copy is boxed and
			// returned, and that return value is the deserialized object.
			var quaternion = (Quaternion)obj;
			quaternion.x = (float)info.GetValue("x", typeof(float));
			quaternion.y = (float)info.GetValue("y", typeof(float));
			quaternion.z = (float)info.GetValue("z", typeof(float));
			quaternion.w = (float)info.GetValue("w", typeof(float));
			obj = quaternion;
			return obj;
		}
	}
}
