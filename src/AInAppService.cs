using System;

public abstract class AInAppService : IDisposable
{
	protected string[] _productIds;
	protected bool _canMakePurchase;
	protected bool _hasBeenDisposed;

	public event Action<string> PurchaseSucceeded;
	public event Action<string> PurchaseFailed;

	protected AInAppService(string[] pProductIds)
	{
		this._productIds = pProductIds;
	}

	public string[] ProductIds { get { return this._productIds; } }
	public bool CanMakePurchase { get { return this._canMakePurchase && !this._hasBeenDisposed; } }

	public abstract void GetData();
	public abstract void PurchaseProduct(string pProductId);

	protected void OnPurchaseSucceed(string pProductId)
	{
		if (this.PurchaseSucceeded != null)
			this.PurchaseSucceeded(pProductId);
	}

	protected void OnPurchaseFailed(string pProductId)
	{
		if (this.PurchaseFailed != null)
			this.PurchaseFailed(pProductId);
	}

	public virtual void Dispose()
	{
		this._hasBeenDisposed = true;
		this.PurchaseSucceeded = null;
		this.PurchaseFailed = null;
		GC.SuppressFinalize(this);
	}
}
