/*
 * Amazon in-app purchase bridge. initialize asks the Java application to create the IAB object
 * with the configured product ids, and the later calls go to that object only when the network is
 * available. Otherwise they fire NETWORK_NOT_CONNECTED and send nothing. Results arrive in
 * iabEventHandler as a JSON string with "type" and "data" fields. The handler turns success
 * payloads into product or purchase data and publishes them as IAPEvent events, and wraps failures
 * in ExceptionData. enable turns true only after INITIALIZE_COMPLETE, and consume does nothing
 * here.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPAmazon : SingleObject <IAPAmazon>, IIAP, INative {
	//////////////////////////////////////////////////////////////////////////////////////
	//                              variable
	//////////////////////////////////////////////////////////////////////////////////////
	
	AndroidJavaObject _iab;
	bool _enable;

	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              accessor
	//////////////////////////////////////////////////////////////////////////////////////
	
	public bool enable { get { return _enable; } }

	//////////////////////////////////////////////////////////////////////////////////////
	//                              public method
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void initialize(string publicKey = null, bool isSandbox = false)
    {
		if(Native.networkEnable) {
            // The publicKey argument is not passed on; the string "none" goes in its place.
            // getProductList, restore and purchase all call _iab directly, so this call must have
            // run with the network up.
            _iab = SingleObject<AndroidManager>.of.application.Call<AndroidJavaObject>("initializeIABAmazon", NativeManager.data.productIdList.ToArray(), "none");
		}
		else {
			TEvent<BellezaNativeEvent>.execute(BellezaNativeEvent.NETWORK_NOT_CONNECTED);
		}
	}
	
	public void getProductList() {
    	if(Native.networkEnable) {
			_iab.Call("getProducts");
		}
		else {
			TEvent<BellezaNativeEvent>.execute(BellezaNativeEvent.NETWORK_NOT_CONNECTED);
		}
	}

    public void restore()
    {
        if (Native.networkEnable)
        {
            _iab.Call("restore");
        }
        else
        {
            TEvent<BellezaNativeEvent>.execute(BellezaNativeEvent.NETWORK_NOT_CONNECTED);
        }

    }

	public void purchase(string productID) {
		if(Native.networkEnable) {
        	_iab.Call("purchase", productID);
		}
		else {
			TEvent<BellezaNativeEvent>.execute(BellezaNativeEvent.NETWORK_NOT_CONNECTED);
		}
	}
	
    public void consume(IAPPurchaseData purchase)
    {
    }
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              private
	//////////////////////////////////////////////////////////////////////////////////////
	
	private void iabEventHandler(string jsonData) {
		// The "data" field is itself a JSON string, which each success case parses a second time.
		var dic = Facebook.MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
		string eventType = dic["type"] as string;
		string eventData = dic["data"] as string;
		
		Debug.Log("iabEventHandler : " + eventType + ", " + eventData);
		
		switch(eventType) {
           	case "INITIALIZE_COMPLETE" : 
				_enable = true;
				TEvent<IAPEvent>.execute(IAPEvent.INITIALIZE_COMPLETE);
				break;
			case "INITIALIZE_FAILED" : exceptionHandler(IAPEvent.INITIALIZE_FAIL, eventData); break;
			
			case "GET_PRODUCT_SUCCESS" :
				List<IAPProductData> list = new List<IAPProductData>();
				dic = Facebook.MiniJSON.Json.Deserialize(eventData) as Dictionary<string,object>;
				// If "skuList" is missing or is not a list, an empty product list is still
				// published.
				var arrayList = dic["skuList"] as List<object>;
				
				if(arrayList != null) {
					int len = arrayList.Count;
					IAPProductData data;
				
					for(int i=0; i < len; i++) {
						dic = arrayList[i] as Dictionary<string,object>;
						data = new IAPProductData();
						data.title = dic["title"] as string;
						data.desc = dic["desc"] as string;
						data.price = dic["price"] as string;
						data.productId = dic["sku"] as string;
						data.type = dic["type"] as string;
						// The formatted price takes the same raw price string as price.
						data.formmatedPrice = dic["price"] as string;
						list.Add(data);
					}
				}
			
				TEvent<IAPEvent, List<IAPProductData>>.execute(IAPEvent.GET_PRODUCT_LIST_COMPLETE, list);
				break;
				
			case "GET_PRODUCT_FAILED" : exceptionHandler(IAPEvent.GET_PRODUCT_LIST_FAIL, eventData); break;
			
			// Verification results are accepted and ignored.
			case "VERIFY_COMPLETE" : 
				break;
			
			case "GET_RESTORE_SUCCESS" :
				List<IAPPurchaseData> list3 = new List<IAPPurchaseData>();
				dic = Facebook.MiniJSON.Json.Deserialize(eventData) as Dictionary<string,object>;
				// Each restored entry maps orderId, sku, purchaseTime and productType; any key
				// missing from an entry throws.
				arrayList = dic["restore"] as List<object>;
				
				if(arrayList != null) {
					
					int len = arrayList.Count;
					IAPPurchaseData data;
					
					for(int i=0; i < len; i++) {
						dic = arrayList[i] as Dictionary<string,object>;
						data = new IAPPurchaseData();
						data.orderId = dic["orderId"] as string;
						data.productId = dic["sku"] as string;
						data.purchaseTime = dic["purchaseTime"] as string;
						data.productType = dic["productType"] as string;
						list3.Add(data);
					}
				}
				
				TEvent<IAPEvent, List<IAPPurchaseData>>.execute(IAPEvent.RESTORE_COMPLETE, list3);
				break;
				
			case "GET_RESTORE_FAILED" : exceptionHandler(IAPEvent.RESTORE_FAIL, eventData); break;
			
			case "PURCHASE_SUCCESS" :
				dic = Facebook.MiniJSON.Json.Deserialize(eventData) as Dictionary<string,object>;
				IAPPurchaseData data2 = new IAPPurchaseData();
				data2.orderId = dic["orderId"] as string;
				data2.productId = dic["sku"] as string;
				data2.purchaseTime = dic["purchaseTime"] as string;
				data2.productType = dic["productType"] as string;
				// A single purchase is published directly, not as a list.
				TEvent<IAPEvent, IAPPurchaseData>.execute(IAPEvent.PURCHASE_COMPLETE, data2);
				break;
				
			case "PURCHASE_FAILED" : exceptionHandler(IAPEvent.PURCHASE_FAIL, eventData); break;
		}
	}
	
	
	
	/// <summary>
	/// The IAPEvent name becomes the type, the raw data string becomes the message, and the same
	/// IAPEvent is the event key. Type strings with no matching case publish nothing.
	/// </summary>
	private void exceptionHandler(IAPEvent eventType, string data) {
		ExceptionData exData = new ExceptionData();
		exData.type = eventType.ToString();
		exData.message = data;
		
		TEvent<IAPEvent, ExceptionData>.execute(eventType, exData);
	}
}
