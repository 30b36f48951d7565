// Stand-in for the drawing-sharing web service HttpClient talks to: an HTTP server on 127.0.0.1 keeping POSTed gzip JSON drawings in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class DrawingServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, byte[]> drawings = new Dictionary<string, byte[]>();

	// The address HttpClient.baseUrl takes (set the EPIC2_DRAWING_SERVER environment variable to it), e.g. http://127.0.0.1:5000/api/
	public string BaseUrl { get; private set; }
	public int Count { get { lock (drawings) return drawings.Count; } }

	public void Start(int port = 0)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		BaseUrl = "http://127.0.0.1:" + port + "/api/";
		listener.Prefixes.Add(BaseUrl);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() { if (listener.IsListening) listener.Stop(); }
	public void Dispose() { Stop(); listener.Close(); }

	// The stored gzip body of a drawing, or null.
	public byte[] Get(string id) { lock (drawings) return drawings.TryGetValue(id, out var body) ? body : null; }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); } catch (Exception) { return; }
			try { Handle(context.Request, context.Response); } catch (Exception) { context.Response.StatusCode = 500; }
			try { context.Response.Close(); } catch (Exception) { }
		}
	}

	void Handle(HttpListenerRequest request, HttpListenerResponse response)
	{
		string path = request.Url.AbsolutePath.Substring(new Uri(BaseUrl).AbsolutePath.Length).TrimEnd('/');
		if (request.HttpMethod == "POST" && path == "drawings")
		{
			if (request.ContentType != "application/gzip") { response.StatusCode = 415; return; }
			var body = new MemoryStream();
			request.InputStream.CopyTo(body);
			try { using (var gzip = new GZipStream(new MemoryStream(body.ToArray()), CompressionMode.Decompress)) gzip.CopyTo(Stream.Null); }
			catch (Exception) { response.StatusCode = 400; return; }
			string id;
			lock (drawings) { id = (drawings.Count + 1).ToString(); drawings[id] = body.ToArray(); }
			response.StatusCode = 201;
			response.AddHeader("Location", BaseUrl + "drawings/" + id + "?id=" + id);
			return;
		}
		if (request.HttpMethod == "GET" && path.StartsWith("drawings/"))
		{
			var drawing = Get(path.Substring("drawings/".Length));
			if (drawing == null) { response.StatusCode = 404; return; }
			response.StatusCode = 200;
			response.ContentType = "application/gzip";
			response.ContentLength64 = drawing.Length;
			response.OutputStream.Write(drawing, 0, drawing.Length);
			return;
		}
		response.StatusCode = 404;
	}
}
