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
		// Data reads empty while a request is in flight.
		_data = string.Empty;
		_xmlRequest = new WWW (url);
		yield return _xmlRequest;
		// Converting to ASCII replaces every non-ASCII character with '?'.
		_data = Encoding.ASCII.GetString(Encoding.Convert(Encoding.UTF8,Encoding.ASCII, _xmlRequest.bytes));
	}
}
