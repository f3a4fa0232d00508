/*
 * Static holder of shared keys; _UNDEFINED_ uses its own name as raw key.
 */
namespace Galnovo
{
	public static class LocId
	{
		public static LocalizationKey _UNDEFINED_ = new LocalizationKey("_UNDEFINED_");
	}
}
