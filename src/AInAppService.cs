using System;

public abstract class AInAppService : IDisposable
{
	protected bool _canMakePurchase;
	protected bool _hasBeenDisposed;

	public event Action<string> PurchaseSucceeded;

	protected AInAppService(string[] pProductIds)
	{
	}

	public abstract void GetData();
	public abstract void PurchaseProduct(string pProductId);

	protected void OnPurchaseSucceed(string pProductId)
	{
		if (this.PurchaseSucceeded != null)
			this.PurchaseSucceeded(pProductId);
	}

	public virtual void Dispose()
	{
		this._hasBeenDisposed = true;
		this.PurchaseSucceeded = null;
		GC.SuppressFinalize(this);
	}
}
