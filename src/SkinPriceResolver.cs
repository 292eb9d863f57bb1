/*
 * Lazily created singleton keeping three maps keyed by skin name: real price, cat price and store
 * product ID. Every Add keeps the first value for a name, and every getter returns a default (0f,
 * 0 or an empty string) for an unknown name, so a missing entry reads like a free item or a blank
 * ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinPriceResolver {
	private static SkinPriceResolver _instance;
	public static SkinPriceResolver instance {
		get {
			return _instance ?? (_instance = new SkinPriceResolver());
		}
	}

	private Dictionary<string, float> realPriceDict = new Dictionary<string, float>();
	private Dictionary<string, int> catPriceDict = new Dictionary<string, int>();
	private Dictionary<string, string> productIdDict = new Dictionary<string, string>();

	public void AddProductId (string name, string id) {
		Debug.LogFormat ("Checking if product id is in dict: {0} : {1}", name, id);
		if (!productIdDict.ContainsKey(name)) {
			Debug.LogFormat ("Adding product ID to dict: {0} : {1}", name, id);
			productIdDict.Add(name, id);
		}
	}

	public void AddRealPrice (string name, float price) {
		if (!realPriceDict.ContainsKey(name)) {
			realPriceDict.Add(name, price);
		}
	}

	public void AddCatPrice (string name, int price) {
		if (!catPriceDict.ContainsKey(name)) {
			catPriceDict.Add(name, price);
        }
	}

	public string GetNameFromId (string iD) {
		// Reverse lookup by linear scan: returns the first name whose ID matches, or an empty
		// string. If two names share an ID, dictionary enumeration order decides which comes back.
		foreach (KeyValuePair<string, string> pair in productIdDict) {
			if (pair.Value == iD) {
				Debug.LogFormat("Matching {0} with: {1}", iD, pair.Value );
				Debug.Log ("Key = " + pair.Key);
				return pair.Key;
            }
        }

		return string.Empty;
	}

	public string GetProductId (string name) {
		if (productIdDict.ContainsKey(name)) {
			return productIdDict[name];
        }

		return string.Empty;
	}

	public float GetRealPrice (string name) {
		if (realPriceDict.ContainsKey(name)) {
			return realPriceDict[name];
		}

		return 0f;
	}

	public int GetCatPrice (string name) {
		if (catPriceDict.ContainsKey(name)) {
			return catPriceDict[name];
        }

		return 0;
	}
}
