/*
 * Downloads a URL through a WWW request and passes the resulting bytes and error text to a
 * callback when the request finishes. The static Download call goes through the instance that
 * Start found in the scene.
 */
using UnityEngine;
using System.Collections;

public class DownloadManager : MonoBehaviour {
	private static DownloadManager dm = null;
	public delegate void DownloadCallback(byte[] data, string sError);
	private WWW wwwData;
	
	private void Start () {
		if(dm == null) {
			dm = FindObjectOfType(typeof(DownloadManager)) as DownloadManager;
		}
	}
	
	private void OnApplicationQuit() {
		dm	= null;
	}
	
	private IEnumerator WaitForDownload(DownloadManager.DownloadCallback fn) {
		// Kept here, as a later download replaces wwwData before this one finishes.
		WWW download = wwwData;
		yield return download;
		fn(download.bytes, download.error);
	}
	
	private void StartDownload(string sURL, DownloadManager.DownloadCallback fn) {
		try {
			wwwData = new WWW(sURL);
			// The coroutine is started by name so that the callback can be passed as its single
			// argument.
			StartCoroutine("WaitForDownload", fn);
		}
		catch(System.Exception e) {
			Debug.Log(e.ToString());
		}
	}
	
	public static void Download(string sURL, DownloadManager.DownloadCallback fn) {
		dm.StartDownload(sURL, fn);
	}
}
