// Stand-in for Unity's WWWForm: the fields and files of a POST. Sent as multipart/form-data when it holds
// binary data, else as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<(string field, byte[] contents, string fileName, string mimeType)> files =
			new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add((fieldName, contents ?? new byte[0], fileName, mimeType));
		}

		// A new body each time, so the same form can be sent again.
		internal HttpContent CreateContent()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var body = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in fields)
				body.Add(new StringContent(field.Value), field.Key);
			foreach (var file in files)
			{
				var part = new ByteArrayContent(file.contents);
				part.Headers.ContentType = MediaTypeHeaderValue.Parse(file.mimeType ?? "application/octet-stream");
				body.Add(part, file.field, file.fileName ?? "file.dat");
			}
			return body;
		}
	}
}
