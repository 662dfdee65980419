using UnityEngine;

public class Facebook{
	const string AppId = "YOUR_FACEBOOK_APP_ID";
    const string ShareUrl = "http://www.facebook.com/dialog/feed";
    
    public static void Share(
        string link, string pictureLink,
        string name, string caption, string description,
        string redirectUri)
    {       
        // Every value is escaped so that spaces and ampersands in the text cannot break the query
        // string.
        Application.OpenURL(ShareUrl + 
            "?app_id=" + AppId +
            "&link=" + WWW.EscapeURL(link) +
            "&picture=" + WWW.EscapeURL(pictureLink) +
            "&name=" + WWW.EscapeURL(name) +
            "&caption=" + WWW.EscapeURL(caption) +
            "&description=" + WWW.EscapeURL(description) +
            "&redirect_uri=" + WWW.EscapeURL(redirectUri)
            );
    }
}
