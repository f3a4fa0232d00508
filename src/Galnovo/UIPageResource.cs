/*
 * Resource pointer to a UIPageBase, built with both base arguments null.
 */
using System;

namespace Galnovo;

[Serializable]
public class UIPageResource : ResourcePointerGeneric<UIPageBase>
{
	public UIPageResource()
		: base((string)null, (string)null)
	{
	}
}
