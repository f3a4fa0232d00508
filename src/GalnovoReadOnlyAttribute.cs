/*
 * Marker property attribute with no members, used only to tag fields.
 */
using UnityEngine;

public class GalnovoReadOnlyAttribute : PropertyAttribute
{
}
