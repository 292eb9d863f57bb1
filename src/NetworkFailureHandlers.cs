/*
 * Parses a server error JSON leniently, keeping status 0 and no detail when the text or a field is
 * missing or unreadable. It then picks one message by status and shows it in the generic popup.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// Turns a server error (JSON: status, reason_code, status_message) into a message in GenericPopup.
/// </summary>
public static class NetworkFailureHandlers {
	const string offlineMessage = "Can't reach the server. Please check your connection and try again.";
	const string unpaidMessage = "The purchase was not completed.";
	const string genericMessage = "Something went wrong. Please try again later.";
	const string buttonText = "OK";

	public static void SortJsonErrors (string errorJson) {
		int status = 0;
		string detail = null;
		try {
			JsonData error = JsonMapper.ToObject(errorJson);
			if (error.IsObject && error.Keys.Contains("status") && error["status"].IsInt) {
				status = (int)error["status"];
			}
			if (error.IsObject && error.Keys.Contains("status_message") && error["status_message"] != null) {
				detail = error["status_message"].ToString();
			}
		} catch (Exception e) {
			Debug.LogWarning("Unreadable server error: " + e.Message);
		}

		string msg;
		// 0 (nothing parsed), 503 and 504 read as offline; 402 is an unfinished payment. Other 4xx
		// codes show the server's own message when it has one, and the rest get the generic text.
		// Example: {"status":404,"status_message":"no scores yet"} shows "no scores yet".
		if (status == 0 || status == 503 || status == 504) {
			msg = offlineMessage;
		} else if (status == 402) {
			msg = unpaidMessage;
		} else if (status >= 400 && status < 500 && !string.IsNullOrEmpty(detail)) {
			msg = detail;
		} else {
			msg = genericMessage;
		}
		GenericPopup.instance.SetMessage(msg, buttonText);
		GenericPopup.instance.showPanel();
	}
}
