// Stand-in for the Prime31 Windows store plugin, a billing service that is not rebuilt here. It has
// no products and never grants anything: a listing request answers failure and a purchase answers
// failure (unpaid), through the callback it is handed.
using System;

namespace Prime31.MetroStore
{
	public enum FulfillmentResult
	{
		Succeeded,
		NothingToFulfill,
		PurchasePending,
		PurchaseReverted,
		ServerError
	}

	public class ListingInformation
	{
	}

	public class PurchaseResults
	{
	}

	public static class Store
	{
		public static void loadListingInformation(Action<ListingInformation, Exception> completionHandler)
		{
			completionHandler(null, new Exception("The store has no products."));
		}

		public static void requestProductPurchase(string productId, Action<PurchaseResults, Exception> completionHandler)
		{
			completionHandler(null, new Exception("Not purchased: the store has no product " + productId + "."));
		}

		public static void reportConsumableFulfillment(string productId, Action<FulfillmentResult, Exception> completionHandler)
		{
			completionHandler(FulfillmentResult.NothingToFulfill, null);
		}
	}
}
