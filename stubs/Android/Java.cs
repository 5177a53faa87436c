// Stand-in for Java.IO (File, FileOutputStream) and Java.Net (URL, HttpURLConnection) of
// Xamarin.Android, over .NET's files and HttpClient.
using System.IO;
using System.Net.Http;

namespace Java.IO
{
	public class File
	{
		public File(string pathname) => Path = pathname;

		public string Path { get; }
	}

	public class FileOutputStream
	{
		readonly FileStream stream;

		public FileOutputStream(File file) => stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write);

		public void Write(byte[] b, int off, int len) => stream.Write(b, off, len);
		public void Close() => stream.Close();
	}
}

namespace Java.Net
{
	public class URL
	{
		readonly string spec;

		public URL(string spec) => this.spec = spec;

		public HttpURLConnection OpenConnection() => new HttpURLConnection(spec);
	}

	// Connects on first use, as Java does: a GET whose body is read as it arrives.
	public class HttpURLConnection
	{
		static readonly HttpClient client = new HttpClient();
		readonly string url;
		HttpResponseMessage response;

		internal HttpURLConnection(string url) => this.url = url;

		HttpResponseMessage Response
		{
			get
			{
				if (response == null)
					response = client.Send(new HttpRequestMessage(HttpMethod.Get, url), HttpCompletionOption.ResponseHeadersRead).EnsureSuccessStatusCode();
				return response;
			}
		}

		public Stream InputStream => Response.Content.ReadAsStream();
		public int ContentLength => (int)(Response.Content.Headers.ContentLength ?? -1);
	}
}
