/*
 * ScriptableObject asset that holds a shop entry's description id, title id and sprite name as
 * serialized strings behind plain get/set properties.
 */
using UnityEngine;

namespace Galnovo
{
	public class ShopElement : ScriptableObject
	{
		public string DescriptionId
		{
			get {
				return this.descriptionId;
			}
			set {
				this.descriptionId = value;
			}
		}

		public string SpriteName
		{
			get {
				return this.spriteName;
			}
			set {
				this.spriteName = value;
			}
		}

		public string TitleId
		{
			get {
				return this.titleId;
			}
			set {
				this.titleId = value;
			}
		}

		[SerializeField]
		protected string descriptionId;

		[SerializeField]
		protected string spriteName;

		[SerializeField]
		protected string titleId;
	}
}
