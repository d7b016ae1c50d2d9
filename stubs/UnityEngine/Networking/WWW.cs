// Stand-in for Unity's WWW and WWWForm (the engine is not here): real HTTP through HttpClient; file:// reads a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// Starts the request at construction; a coroutine that yields it waits until isDone.
	public class WWW : CustomYieldInstruction
	{
		private static readonly HttpClient client = new HttpClient();

		private readonly Task request;
		private string m_Error;
		private byte[] m_Bytes;

		public WWW(string url)
		{
			this.url = url;
			request = Load(HttpMethod.Get, null);
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			var content = new ByteArrayContent(form.data);
			foreach (var header in form.headers)
				content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			request = Load(HttpMethod.Post, content);
		}

		public string url { get; }
		public bool isDone { get { return request.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }

		// Null on success; "<status code> <reason>" or the failure's message otherwise.
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// Sizes the texture from the downloaded PNG's header (no pixels are decoded: nothing is drawn).
		public void LoadImageIntoTexture(Texture2D texture)
		{
			byte[] png = bytes;
			// Any data of 24 bytes or more is read as a PNG: width and height come from the
			// big-endian fields at offsets 16 and 20, inside the IHDR chunk. JPEG data, which
			// Unity also decodes into the texture, gets a meaningless size here. Shorter data
			// leaves the texture as it was.
			if (png.Length < 24) return;
			int width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
			int height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
			texture.Resize(width, height);
		}

		private Task Load(HttpMethod method, HttpContent content)
		{
			string address = url.Contains("://") ? url : "http://" + url;
			if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				try {
					m_Bytes = File.ReadAllBytes(new Uri(address).LocalPath);
				}
				catch (Exception exception) {
					m_Error = exception.Message;
				}
				return Task.CompletedTask;
			}
			return Task.Run(async () => {
				try {
					using (var response = await client.SendAsync(new HttpRequestMessage(method, address) { Content = content })) {
						m_Bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
							m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception exception) {
					m_Error = exception.Message;
				}
			});
		}
	}

	// The fields of a POST: url-encoded, or multipart/form-data once binary data is added.
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly List<BinaryField> files = new List<BinaryField>();
		private readonly string boundary = "----WWWFormBoundary" + Guid.NewGuid().ToString("N");

		private class BinaryField
		{
			public string name, fileName, mimeType;
			public byte[] contents;
		}

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files.Add(new BinaryField {
				name = fieldName,
				contents = contents,
				fileName = fileName ?? "file.dat",
				mimeType = mimeType ?? "application/octet-stream"
			});
		}

		public Dictionary<string, string> headers
		{
			get {
				var result = new Dictionary<string, string>();
				result["Content-Type"] = files.Count == 0
					? "application/x-www-form-urlencoded"
					: "multipart/form-data; boundary=" + boundary;
				return result;
			}
		}

		public byte[] data
		{
			get {
				if (files.Count == 0) {
					var pairs = fields.ConvertAll(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
					return Encoding.UTF8.GetBytes(string.Join("&", pairs));
				}
				var body = new MemoryStream();
				Action<string> write = part => { byte[] partBytes = Encoding.UTF8.GetBytes(part); body.Write(partBytes, 0, partBytes.Length); };
				foreach (var pair in fields) {
					write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + pair.Key + "\"\r\n"
						+ "Content-Type: text/plain; charset=utf-8\r\n\r\n" + pair.Value + "\r\n");
				}
				foreach (var file in files) {
					write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file.name + "\"; filename=\"" + file.fileName + "\"\r\n"
						+ "Content-Type: " + file.mimeType + "\r\n\r\n");
					body.Write(file.contents, 0, file.contents.Length);
					write("\r\n");
				}
				write("--" + boundary + "--\r\n");
				return body.ToArray();
			}
		}
	}
}
