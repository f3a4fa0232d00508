/*
 * Unity PropertyAttribute carrying no data; only its presence on a field matters.
 */
using UnityEngine;


namespace Galnovo
{
    public class MaskFieldAttribute : PropertyAttribute
    {
        public MaskFieldAttribute() { }
    }
}
