/*
 * Exercises the download, XML, upload and OBB components against files in the test's save folder
 * and a one-request HTTP server on the loopback address. The network tests poll with Until,
 * stepping a frame and sleeping a little each round, because the server answers on another thread.
 * The OBB tests build their downloader through Obb(), which registers the levels it may load; a
 * scene change then shows up as the object the next level creates.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DownloadTests : GameTest
	{
		/// <summary>Answers one request on 127.0.0.1 with the reply, keeping what was sent.</summary>
		sealed class Server : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			public readonly string Url;
			public string Received;

			public Server(string reply)
			{
				// Port 0 lets the system pick a free loopback port. The probe is stopped at once
				// so the HttpListener can take that same port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				listener.Prefixes.Add(Url);
				listener.Start();
				// Only one context is awaited and the callback never asks for another, so the
				// server answers a single request.
				listener.BeginGetContext(delegate(IAsyncResult ar) {
					HttpListenerContext c = listener.EndGetContext(ar);
					// Received holds the method, a space and the body. Latin1 maps each byte to
					// one character, so the body reads back byte for byte.
					Received = c.Request.HttpMethod + " " + new StreamReader(c.Request.InputStream, Encoding.Latin1).ReadToEnd();
					byte[] b = Encoding.UTF8.GetBytes(reply);
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}, null);
			}

			public void Dispose() { listener.Close(); }
		}

		/// <summary>
		/// Runs at most 400 rounds of one frame and a 5 ms sleep, about two seconds of sleeping,
		/// and stops early once done is true. It does not fail by itself; the assertions after it
		/// do.
		/// </summary>
		static void Until(Func<bool> done)
		{
			for (int i = 0; i < 400 && !done(); i++) { Frames(1); Thread.Sleep(5); }
		}

		[Fact]
		public void DownloadManagerGivesTheBytesOrTheError()
		{
			// The manager gets one frame to start before any download is asked of it.
			new GameObject("Downloads").AddComponent<DownloadManager>();
			Frames(1);
			using (Server server = new Server("level data")) {
				// error starts non-null, so the Null check proves the callback set it.
				string got = null, error = "unset";
				DownloadManager.Download(server.Url + "level", delegate(byte[] data, string e) { got = Encoding.UTF8.GetString(data); error = e; });
				Until(delegate { return got != null; });
				Assert.Equal("level data", got);
				Assert.Null(error);
			}
			string missing = null, first = null;
			File.WriteAllText(Path.Combine(SaveFolder, "first.xml"), "first");
			DownloadManager.Download("file://" + Path.Combine(SaveFolder, "first.xml"), delegate(byte[] data, string e) { first = e ?? Encoding.UTF8.GetString(data); });
			DownloadManager.Download("file://" + Path.Combine(SaveFolder, "none.xml"), delegate(byte[] data, string e) { missing = e; });
			Frames(2);
			Assert.NotNull(missing);
			Assert.Equal("first", first);
		}

		[Fact]
		public void XMLLoaderReadsTheTextAsUTF8()
		{
			string file = Path.Combine(SaveFolder, "news.xml");
			// The text holds a non-ASCII letter. File.WriteAllText writes UTF-8 by default, so
			// Data matches only if it is decoded as UTF-8.
			File.WriteAllText(file, "<news>Olá</news>");
			XMLLoader loader = new GameObject("Xml").AddComponent<XMLLoader>();
			loader.Load("file://" + file);
			Frames(2);
			Assert.Equal("<news>Olá</news>", loader.Data);
		}

		[Fact]
		public void FileUploaderPostsTheImageAsFileAndLogsTheAnswer()
		{
			File.WriteAllText(Path.Combine(SaveFolder, "background.jpg"), "jpeg data");
			FileUploader uploader = new GameObject("Uploader").AddComponent<FileUploader>();
			// After one frame the uploader has drawn only the data path and its Upload button, in
			// that order.
			GUI.Drawn.Clear();
			Frames(1);
			Assert.Equal(new[] { Application.dataPath, "Upload" }, GUI.Drawn.ToArray());
			using (Server server = new Server("stored")) {
				uploader.SendMessage("UploadFile", server.Url + "upload");
				// The upload counts as done once a logged line contains the server's reply.
				Until(delegate { return Debug.Messages.Exists(delegate(string m) { return m.Contains("stored"); }); });
				Assert.StartsWith("POST ", server.Received);
				// The body must carry the multipart field name and file name as well as the file's
				// contents.
				Assert.Contains("name=file; filename=background.jpg", server.Received);
				Assert.Contains("jpeg data", server.Received);
			}
		}

		/// <summary>
		/// Builds an inactive downloader, wires its button, text and background, and registers the
		/// Start level and nextScene. Loading nextScene creates a Next scene object, so the load
		/// can be seen in the scene.
		/// </summary>
		GameObject Obb()
		{
			GameObject go = new GameObject("Loader");
			go.SetActive(false);
			ObbDownloader obb = go.AddComponent<ObbDownloader>();
			obb.downloadButton = new GameObject("Button").AddComponent<exSprite>();
			obb.loaderField = new GameObject("Text").AddComponent<exSpriteFont>();
			obb.bg = new GameObject("Bg").AddComponent<exSprite>();
			obb.bg.atlas = new exAtlas();
			Application.RegisterLevel("Start", delegate { });
			Application.RegisterLevel(obb.nextScene, delegate { new GameObject("Next scene"); });
			go.SetActive(true);
			return go;
		}

		[Fact]
		public void ObbDownloaderShowsTheDownloadThenLoadsOnceTheFileIsThere()
		{
			ObbDownloader obb = Obb().GetComponent<ObbDownloader>();
			// Before any frame the text reads Loading. After one frame the download button shows
			// and the text starts with the prompt.
			Assert.Equal("Loading", obb.loaderField.text);
			Frames(1);
			Assert.True(obb.downloadButton.gameObject.activeSelf);
			Assert.StartsWith("Almost there!\n\n", obb.loaderField.text);

			// A click at the screen centre starts the fetch, which is logged by name.
			GUI.Click(new Vector2(Screen.width / 2, Screen.height / 2));
			Frames(1);
			Assert.Contains("GooglePlayDownloader.FetchOBB", Debug.Messages);
			Assert.Equal("Downloading", obb.loaderField.text);
			// The file appears in the obb folder while the downloader waits, and within three
			// seconds nextScene is loaded.
			Directory.CreateDirectory(Path.Combine(SaveFolder, "obb"));
			File.WriteAllText(Path.Combine(SaveFolder, "obb", "main.1.game.obb"), "obb");
			Seconds(3f);
			Assert.Equal(obb.nextScene, Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("Next scene"));

			// A file that fails to read loads the next scene all the same.
			File.Delete(Path.Combine(SaveFolder, "obb", "main.1.game.obb"));
			// A second downloader gets the same click. The expected path is then made a symbolic
			// link to a file that never exists.
			Obb();
			Frames(1);
			GUI.Click(new Vector2(Screen.width / 2, Screen.height / 2));
			Frames(1);
			File.CreateSymbolicLink(Path.Combine(SaveFolder, "obb", "main.1.game.obb"), Path.Combine(SaveFolder, "gone"));
			Seconds(3f);
			// No object named Loader may remain after the three seconds.
			Assert.Null(GameObject.Find("Loader"));
		}

		[Fact]
		public void ObbDownloaderLoadsTheNextSceneWhenTheFileIsPresent()
		{
			// Here the file exists before the downloader starts, so after one frame the button and
			// text stay hidden and the load follows within 0.3 seconds.
			Directory.CreateDirectory(Path.Combine(SaveFolder, "obb"));
			File.WriteAllText(Path.Combine(SaveFolder, "obb", "main.1.game.obb"), "obb");
			ObbDownloader obb = Obb().GetComponent<ObbDownloader>();
			Frames(1);
			Assert.False(obb.downloadButton.gameObject.activeSelf);
			Assert.False(obb.loaderField.gameObject.activeSelf);
			Seconds(0.3f);
			Assert.Equal(obb.nextScene, Application.loadedLevelName);
		}
	}
}
