/*
 * Shows a startup screen that looks for the main expansion (OBB) file and either loads the next
 * scene at once or asks the user to tap to fetch it. OnGUI polls GooglePlayDownloader on each GUI
 * pass until downloadStarted is set, filling expPath, mainObbPath and fileExists, which the
 * LoadLevel coroutine then reads. With the file present, LoadLevel swaps the background and loads
 * nextScene. Otherwise it opens the file through WWW's cache, checks that testFileName loads from
 * Resources, and loads nextScene whatever the outcome.
 */
using UnityEngine;
using System.Collections;
public class ObbDownloader : MonoBehaviour {
	private Rect rectScreen = new Rect(0, 0, 768, 1024);
	public int version;
	public exSprite downloadButton;
	public exSpriteFont loaderField;
	public exSprite bg;
	public Texture2D transparentImage;
	public string testFileName = "AndroidLoaderResource";
	public string downloadText = "Almost there!"
	+"\n\nThe game needs to download" 
	+"\nthe remaining files" 
	+"\n(Approximately 50 MB)" 
	+"\n\nA WI-FI Connection" 
	+"\nis recommended";

	public string nextScene = "Main-Game";
    
	string expPath;
	string mainObbPath = string.Empty;
	string logtxt;
    bool loadFileBlock;
    bool downloadStarted;
    bool downloadRequested;
    bool fileExists = false;
    bool isStorageAvailable = false;
    
	GUIStyle transparentStyle;
	GameObject box;
    
	void Awake()
	{
		downloadButton.gameObject.SetActive( false );
		loaderField.text = "Loading";
		loaderField.Commit();

		// Scales the 768x1024 design rect to the screen width, then grows it to the screen height
		// if it falls short. On 1080x1920, SCALE is 1.40625, giving 1080x1440; since 1440 < 1920,
		// it scales by 1.333 to 1440x1920.
		float SCALE = Screen.width / rectScreen.width;
		rectScreen.width *= SCALE;
		rectScreen.height *= SCALE;

		if( rectScreen.height < Screen.height){
			SCALE = Screen.height / rectScreen.height;
			rectScreen.width *= SCALE;
			rectScreen.height *= SCALE;
		}

		// The extra 20 pixels plus the centring below give, in the 1080x1920 case, a 1460x1940
		// rect at x = -190, y = -10.
		rectScreen.width += 20;
		rectScreen.height += 20;
		
		rectScreen.x = Screen.width * 0.5f - rectScreen.width * 0.5f;
		rectScreen.y = Screen.height * 0.5f - rectScreen.height * 0.5f;
	}
	void log( string message ){
		logtxt+=message+"\n";
		Debug.Log("ObbDownloader "+message);
	}
    /// <summary>
    /// OnGUI can run several times per frame, so its one-time work is guarded by loadFileBlock and
    /// its prompt by downloadRequested.
    /// </summary>
    void OnGUI () {
    	if( Application.isEditor ){
    		return;
    	}
    	if(downloadStarted){
    		return;
    	}
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		isStorageAvailable = !string.IsNullOrEmpty( expPath );
		if( isStorageAvailable ){
			mainObbPath = GooglePlayDownloader.GetMainOBBPath( expPath );
		
			fileExists = !string.IsNullOrEmpty( mainObbPath );

			// Makes sure the log and the coroutine start only on the first pass, however many
			// times OnGUI repeats.
			if( !loadFileBlock ){
				loadFileBlock = true;
				if( fileExists ){
					log("file already exists, silent loading and calling the next scene");
					StartCoroutine( "LoadLevel" );
				}else{
					log("file does NOT exists, the button to download will be setted");
				}
			}

			if( !fileExists ){
				if( !downloadStarted && !downloadRequested ){
					// OBB file doesn't exist; we need to download
	                
					downloadButton.gameObject.SetActive( true );
					loaderField.useMultiline = true;
					loaderField.text = System.Text.RegularExpressions.Regex.Unescape(downloadText);
					loaderField.Commit();
					GUI.DrawTexture( rectScreen, transparentImage);
					// An invisible button covering the whole scaled rect, so a tap anywhere starts
					// the fetch. Setting downloadRequested stops the prompt from being drawn again
					// on later passes.
					if( GUI.Button(rectScreen,"",GUIStyle.none)){
						log("download OBB button was pressed");
						downloadRequested = true;
						downloadButton.gameObject.SetActive( false );
						loaderField.text = "Downloading";
						loaderField.Commit();
						GooglePlayDownloader.FetchOBB();
						StartCoroutine( "LoadLevel" );
					}
				}
			}
		}else{
			// Something went wrong.......
		}
    }
	
	protected IEnumerator LoadLevel () {
		downloadButton.gameObject.SetActive( false );

		if( !fileExists ){
			while(!fileExists){
				log("trying to get mainObbPath");
				mainObbPath = GooglePlayDownloader.GetMainOBBPath(  expPath );
				yield return new WaitForSeconds(0.2f);
			}
			log("mainObbPath retrieved "+mainObbPath);
			if( !downloadStarted ){
				downloadStarted = true;
				// The OBB is opened as a local file URI; LoadFromCacheOrDownload with version 0
				// reads it through Unity's cache.
				string uri = "file://"+mainObbPath; // Get the URI for the file.
				log("downloading file "+uri);
				WWW download = WWW.LoadFromCacheOrDownload (uri, 0); // Load the file into the cache (spin while loading).
				while( !download.isDone ) {
					log("download progress "+download.progress);
					loaderField.useMultiline = true;
					// Progress 0.456 rounds to 46 and shows as "Reading" then "46%" on the next
					// line.
					loaderField.text = System.Text.RegularExpressions.Regex.Unescape("Reading\n"+Mathf.RoundToInt( 100*download.progress ).ToString() + "%");
					loaderField.Commit();
					yield return null;
				}
				
				// On an error, the next scene is still loaded, without validation.
				if ( !string.IsNullOrEmpty( download.error ) ) {
					log("download error "+download.error);
					Application.LoadLevel( nextScene );
				}else{
					log("download sucess! let's test if the scene is really available and then load it");
					loaderField.useMultiline = true;
					loaderField.text = "Validating package";
					loaderField.Commit();
					bool valid = false;
					bool resourceLoaded = false;
					int resourceLoadAttempt = 0;
					// Polls every 0.2 seconds. The check on resourceLoadAttempt comes before the
					// increment, so it gives up on the twelfth failed load, about 2.4 seconds in.
					while( !resourceLoaded ){
						yield return new WaitForSeconds(0.2f);
						if(Resources.Load( testFileName )!=null){
							resourceLoaded = true;
							valid = true;
						}else{
							if( resourceLoadAttempt>10){
								resourceLoaded = true;
							}
							resourceLoadAttempt++;
							log("could not retrieve the "+testFileName+" file. Are you sure that the file is there right?");
						}
					}
					loaderField.useMultiline = true;
					// The message is shown only for the instant before LoadLevel, and the scene
					// loads whether or not validation passed.
					loaderField.text = System.Text.RegularExpressions.Regex.Unescape(valid ? "OK" : "Validation failed\n\nLet's try to load the game anyway"
					+"\n\nIf the game doesn't start"
					+"\nyou may need to uninstall"
					+"\nthe game and install it again");
					loaderField.Commit();
					Application.LoadLevel( nextScene );
				}
			}
			
		}else{
			// The file is already in place, so the text is hidden and the background switches to
			// the loading sprite at the full 768x1024 design size.
			log("preparing standard loading screen");
			loaderField.gameObject.SetActive( false );
			bg.SetSprite( bg.atlas, bg.atlas.GetIndexByName("extraContent-loading"), false );
			bg.customSize = true;
			bg.width = 768;
			bg.height = 1024;
			bg.Commit();
			log("loading next scene");
			yield return new WaitForSeconds(0.2f);
			Application.LoadLevel( nextScene );
		}
		
	}
	/// <summary>
	/// Escape is the Android back key, so it quits from any state, including mid-download.
	/// </summary>
	void Update(){
		if( Input.GetKeyDown( KeyCode.Escape ) ){
			Application.Quit();
		}
	}
}
