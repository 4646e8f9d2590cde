/*
 * Buys or checks a product by string id, reporting an IAPResult through a callback.
 */
using System;
using UnityEngine;

public enum IAPFailReason
{
	None,
	NotCpl,
}

public interface IIAPCtrler {

	void BuyProduct(string id, Action<IAPResult> onResult);

	void CheckProduct(string id, Action<IAPResult> onResult);
}
