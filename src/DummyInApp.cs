/*
 * Implements the in-app service with no store: purchasing is enabled at construction, fetching
 * data does nothing, and each purchase reports success at once.
 */
using System;

public class DummyInApp : AInAppService,IDisposable
{
	public DummyInApp(string[] pProductIds) : base(pProductIds)
	{
		this._canMakePurchase = true;
	}

	~DummyInApp()
	{
		if(!this._hasBeenDisposed)
			this.Dispose();
	}
	override public void Dispose()
	{
		base.Dispose();
	}

	public override void GetData()
	{
	}

	public override void PurchaseProduct(string pProductId)
	{
		this.OnPurchaseSucceed(pProductId);
	}		
}
