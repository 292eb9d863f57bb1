/*
 * Serializable shapes for reading a Unity IAP receipt in three layers: the outer receipt holds
 * Store, TransactionID and a Payload string, Payload is JSON holding json and signature, and json
 * holds the order fields. BCPurchaseConfirmResult pairs a product with an ok flag and its ID.
 */
using UnityEngine.Purchasing;

[System.Serializable]
public class UnityIAPReceiptData
{
	public string Store;
	public string TransactionID;
	public string Payload;


	public IAPReceiptPayloadData payloadData {
		// Parses again on every access with no caching, so receipt.payloadData.jsonData runs two
		// JsonUtility parses each time.
		get { return UnityEngine.JsonUtility.FromJson<IAPReceiptPayloadData>(Payload); }
	}
}

[System.Serializable]
public class IAPReceiptPayloadData
{
	public string json;
	public string signature;

	public IAPReceiptJSONData jsonData {
		get { return UnityEngine.JsonUtility.FromJson<IAPReceiptJSONData>(json); }
	}
}
[System.Serializable]

public class IAPReceiptJSONData
{
	public bool autoRenewing;
	public string orderId;
	public string packageName;
	public string productId;
	public long purchaseTime;
	public int purchaseState;
	public string developerPayload;
	public string purchaseToken;

	public override string ToString ()
	{
		return string.Format ("[JSONData: orderId={0}, productId={1}, purchaseToken={2}]", orderId, productId, purchaseToken);
	}
}

[System.Serializable]
public class BCPurchaseConfirmResult {
	public Product product;
	public bool isOK;
	public string productId;
	
	public BCPurchaseConfirmResult(Product p, bool status, string id)
	{
		product = p;
		isOK = status;
		productId = id;
	}
}
