/*
 * Shop entry for a purchasable product. It holds one serialized id string per store (Amazon,
 * Android, generic, iOS, WP), a TypeOfInApp kind and a retrieveInformations flag, each behind a
 * plain get/set property. All shop-display fields come from ShopElement.
 */
using UnityEngine;

namespace Galnovo
{
	public class InAppElement : ShopElement
	{
		public string AmazonStoreId
		{
			get {
				return this.amazonStoreId;
			}
			set {
				this.amazonStoreId = value;
			}
		}

		public string AndroidStoreId
		{
			get {
				return this.androidStoreId;
			}
			set {
				this.androidStoreId = value;
			}
		}

		public string GenericStoreId
		{
			get {
				return this.genericStoreId;
			}
			set {
				this.genericStoreId = value;
			}
		}

		public InAppElement.TypeOfInApp InAppType
		{
			get {
				return this.inAppType;
			}
			set {
				this.inAppType = value;
			}
		}

		public string IOSStoreId
		{
			get {
				return this.iOSStoreId;
			}
			set {
				this.iOSStoreId = value;
			}
		}

		/// <summary>
		/// Only the generic id feeds ProductId, and none of the store-specific ids are read here.
		/// An empty or null generic id gives null, so callers never get an empty string.
		/// </summary>
		public string ProductId
		{
			get {
				return (!string.IsNullOrEmpty(this.GenericStoreId)) ? this.GenericStoreId : null;
			}
		}

		public bool RetrieveInformations
		{
			get {
				return this.retrieveInformations;
			}
			set {
				this.retrieveInformations = value;
			}
		}

		public string WPStoreId
		{
			get {
				return this.wpStoreId;
			}
			set {
				this.wpStoreId = value;
			}
		}

		[SerializeField]
		protected string amazonStoreId;

		[SerializeField]
		protected string androidStoreId;

		[SerializeField]
		protected string genericStoreId;

		[SerializeField]
		protected InAppElement.TypeOfInApp inAppType;

		[SerializeField]
		protected string iOSStoreId;

		[SerializeField]
		protected bool retrieveInformations;

		[SerializeField]
		protected string wpStoreId;

		public enum TypeOfInApp
		{
			Consommable,
			NonConsommable,
		}
	}
}
