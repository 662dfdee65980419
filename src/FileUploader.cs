using UnityEngine;
using System.Collections;
 
public class FileUploader : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnGUI() {
		GUI.Label(new Rect(100, 0, 500, 20), Application.dataPath);
		if(GUI.Button(new Rect(100,100,150,20), "Upload")) {
			UploadFile("http://www.uploads.example/tests/unity_uploader.php");
		}
	}
	
	/// <summary>
	/// Sends background.jpg from the persistent data folder to the given URL as a multipart form
	/// field named "file".
	/// </summary>
	private IEnumerator UploadFileCo(string uploadURL) {
		WWW localFile = new WWW("file://" + Application.persistentDataPath + "/background.jpg");
		// The local read must finish before its bytes can go into the form.
		yield return localFile;
		WWWForm postForm = new WWWForm();
		// version with binary data
		postForm.AddBinaryData("file", localFile.bytes, "background.jpg", "image/jpg");
		WWW upload = new WWW (uploadURL, postForm);        
		yield return upload;
		// WWW leaves error null when the request succeeded.
		if (upload.error == null)
			Debug.Log(upload.text);
		else
			Debug.Log("Error during upload: " + upload.error);
	}

	private void UploadFile(string uploadURL) {
		StartCoroutine(UploadFileCo(uploadURL));
	}
}
