// Stand-in for the Unity engine (UnityEngine): WWW, reading file:// URLs and making real HTTP requests otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly MultipartFormDataContent content = new MultipartFormDataContent();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			ByteArrayContent part = new ByteArrayContent(contents ?? new byte[0]);
			part.Headers.TryAddWithoutValidation("Content-Type", mimeType);
			content.Add(part, fieldName, fileName);
		}
	}

	public sealed class WWW
	{
		static readonly HttpClient _client = new HttpClient();
		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			if (url.StartsWith("file://")) {
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				try { _bytes = File.ReadAllBytes(path); } catch (Exception e) { _error = e.Message; }
				_task = Task.CompletedTask;
			} else {
				_task = Request(url, form);
			}
		}

		async Task Request(string url, WWWForm form)
		{
			try {
				HttpResponseMessage response = form == null ? await _client.GetAsync(url) : await _client.PostAsync(url, form.content);
				_bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				_error = e.Message;
			}
		}

		public bool isDone { get { return _task.IsCompleted; } }
		/// <summary>
		/// Progress here only jumps from 0 to 1, where Unity reports the fraction downloaded so
		/// far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? string.Empty).Replace("+", " ")); }

		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity, which keeps downloaded asset
		/// bundles by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}
}
