/*
 * Attribute that pairs a serialization surrogate type with the type it stands in for; the
 * constructor stores both types and they are exposed read-only.
 */
using System;

namespace Galnovo
{
	public class ASurrogateAttribute : Attribute
	{
		private Type m_surrogateType;
		private Type m_targetType;

		public Type SurrogateType { get { return m_surrogateType; } }
		public Type TargetType { get { return m_targetType; } }

		public ASurrogateAttribute(Type surrogateType, Type targetType)
		{
			m_surrogateType = surrogateType;
			m_targetType = targetType;
		}
	}
}
