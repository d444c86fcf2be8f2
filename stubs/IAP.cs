// Stand-in for the in-app purchase plug-in (a billing service, not rebuilt): it knows no product and no
// purchase.
using System;
using System.Collections.Generic;

public class IAPProduct
{
}

public static class IAP
{
	public static void init(string key)
	{
	}

	public static void requestProductData(string[] iosProductIds, string[] androidSkus, Action<List<IAPProduct>> completion)
	{
		completion(new List<IAPProduct>());
	}
}
