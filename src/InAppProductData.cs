/*
 * Holds a store product's id, name, price text and description behind read-only properties, with a
 * promo flag derived from the description.
 */
using System;

public class InAppProductData
{
	private string _productID;
	public string ProductID {
		get {
			return this._productID;
		}
	}
	private string _name;
	public string Name {
		get {
			return this._name;
		}
	}
	/// <summary>
	/// The price is kept as text, not as a number.
	/// </summary>
	private string _price;
	public string Price {
		get {
			return this._price;
		}
	}
	private string _description;
	public string Description {
		get {
			return this._description;
		}
	}
	private bool _isInPromo;
	public bool IsInPromo {
		get {
			return this._isInPromo;
		}
	}

	public InAppProductData(string pProductID,string pName,string pPrice,string pDescription)
	{
		this._productID = pProductID;
		this._name = pName;
		this._price = pPrice;
		this._description = pDescription;
		// A description that starts with '#' marks the product as in promo, so "#Sale" gives true.
		// The description must not be null because StartsWith is called on it.
		this._isInPromo = pDescription.StartsWith ("#");
	}

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="InAppProductData"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="InAppProductData"/>.</returns>
	public override string ToString()
	{
		return string.Format("[InAppProductData: ProductID={0}, Name={1}, Price={2}, Description={3}, IsInPromo={4}]", this.ProductID, this.Name, this.Price, this.Description,this.IsInPromo);
	}		
}
