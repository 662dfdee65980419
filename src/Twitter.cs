using UnityEngine;

public class Twitter  {
	
	/// <summary>
	/// Utilizado para postar uma mensagem no twitter 
	/// </summary>
	/// <param name='url'>
	/// The URL to post.
	/// </param>
	/// <param name='via'>
	/// The user name associated with the post.
	/// </param>
	/// <param name='text'>
	/// The Text with the message that will be posted.
	/// </param>
	public static void Share(string url ,string via,string text, string lang ="en"){
		// The share page opens in the external browser; nothing reports whether the post was made.
		Application.OpenURL("http://www.twitter.com/share?url="+ WWW.EscapeURL(url)+"&via="+WWW.EscapeURL(via)+"&text="+ WWW.EscapeURL(text)+"&lang="+WWW.EscapeURL(lang));
	}
}
