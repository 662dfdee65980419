/*
 * Downloads text from a URL in a coroutine and exposes it as the Data string.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections;
using UnityEngine;

public class XMLLoader : MonoBehaviour {
	private string _data = string.Empty;
	private WWW _xmlRequest;

	public string Data {
		get {
			return _data;
		}
		set {
			_data = value;
		}
	}

	private void Awake() {
	}
	
	public void Load (string url) {
		StartCoroutine(FinishDownload(url));
	}
	
	private IEnumerator FinishDownload(string url) {
		// Data reads empty until the download finishes, so callers can poll for non-empty content.
		_data = string.Empty;
		_xmlRequest = new WWW (url);
		yield return _xmlRequest;
		// The downloaded bytes are read as UTF-8, so non-ASCII characters are kept.
		_data = Encoding.UTF8.GetString(_xmlRequest.bytes);
	}
}
