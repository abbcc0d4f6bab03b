// Stand-in for Unity's engine: WWW requests, done at once over HttpClient (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		public string text = "", error;
		public byte[] bytes = new byte[0];
		public bool isDone => true;

		public WWW(string url) : this(url, null) { }

		/// <summary>
		/// The request runs to completion inside the constructor, so isDone is always true. Unity's
		/// WWW returns at once and finishes in the background.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			var proxy = Environment.GetEnvironmentVariable("http_proxy");
			var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
			if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
			using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) };
			try
			{
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
				using var response = client.Send(request);
				var body = new MemoryStream();
				response.Content.ReadAsStream().CopyTo(body);
				bytes = body.ToArray();
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public Texture2D texture => bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G' ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);

		// The image's size goes into the texture, as its pixels would.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			Texture2D image = texture;
			(tex.width, tex.height) = (image.width, image.height);
		}

		int BigEndian(int i) => bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}
}
