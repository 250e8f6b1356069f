// A product of the store, as the app description lists it and the store prices it.
public class IAPProductData
{
	public string productId;
	public string type;
	public string title;
	public string desc;
	public string price;
	public string formmatedPrice;
}

// A purchase, as the store reports it (Google Play fills the first group, Amazon the second).
public class IAPPurchaseData
{
	public string productId;
	public string orderId;
	public string purchaseTime;
	public string developerPayload;
	public string packageName;
	public string token;
	public string signature;
	public string purchaseState;
	public string productType;
}
