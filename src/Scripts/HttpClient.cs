/*
 * Exchanges gzip-compressed JSON with the drawing server through HttpWebRequest and Json.NET. Each
 * public call returns a Task at once and completes it from asynchronous callbacks. GET requests go
 * straight to OnGetResponse, which deserializes the body into the type carried in RequestState.
 * PostDrawing first writes the compressed drawing in OnGetRequestStream, then reads only the
 * Location header of the response. Every failure is passed to the task as an exception rather than
 * thrown.
 */
using System;
using System.IO;
using Unity.IO.Compression;
using System.Net;
using Newtonsoft.Json;
using Unity.Threading;
using UnityEngine;

public class HttpClient {

	/// <summary>
	/// Read from the EPIC2_DRAWING_SERVER environment variable on every access, with a built-in
	/// fallback. Request paths are appended directly, so the base must end with a slash.
	/// </summary>
	public string baseUrl => Environment.GetEnvironmentVariable("EPIC2_DRAWING_SERVER") ?? "http://drawings.example/api/";

	JsonSerializer _serializer = new JsonSerializer();

	/// <summary>
	/// Travels as the async state through every callback: headerOnly selects Location-header
	/// handling, and responseType sets the deserialization target.
	/// </summary>
	private struct RequestState {
		public HttpWebRequest request;
		public bool headerOnly;
		public Type responseType;
		public Task task;
	}

	private HttpWebRequest MakeRequest(string url, string method) {
		Debug.Log(method + ": " + url);

		var request = WebRequest.Create(baseUrl + url) as HttpWebRequest;
		request.Method = method;
		// HttpWebRequest timeouts are in milliseconds, so this is 30 seconds.
		request.Timeout = 30000;
		request.Accept = "application/gzip";
		request.Headers["Accept-Encoding"] = "gzip";

		if (method == "POST" || method == "PUT") {
			request.ContentType = "application/gzip";
		}

		return request;
	}

	public Task<DrawingData> GetDrawing(string id) {
		var task = new Task<DrawingData>();

		var request = MakeRequest("drawings/" + id, "GET");
		request.BeginGetResponse(
			result => OnGetResponse (result), 
			new RequestState{ 
				request = request, 
				responseType = typeof(DrawingData),
				task = task
			}
		);
		return task;
	}

	public Task<string> PostDrawing(DrawingData drawing, bool shorten) {
		var task = new Task<string>();

		var request = MakeRequest("drawings", "POST");

		if (!shorten) {
			request.Headers.Add ("X-DisableShorten", "1");
		}

		request.BeginGetRequestStream(
			result => OnGetRequestStream (drawing, result), 
			new RequestState{ 
				request = request, 
				headerOnly = true,
				task = task
			}
		);

		return task;
	}

	public Task<AssetBundleInfo> GetBundle(string version) {
		var task = new Task<AssetBundleInfo>();

		var request = MakeRequest ("bundle?version=" + version, "GET");
		request.BeginGetResponse(
			result => OnGetResponse (result), 
			new RequestState{ 
				request = request, 
				responseType = typeof(AssetBundleInfo),
				task = task
			}
		);
		return task;
	}

	void OnGetRequestStream(object obj, IAsyncResult result) {
		var state = (RequestState)result.AsyncState;

		try {
			using (Stream stream = state.request.EndGetRequestStream(result)){
				// The writer and gzip stream are disposed before the request stream, which writes
				// the gzip footer before BeginGetResponse sends the request.
				using (var compressed = new GZipStream(stream, CompressionMode.Compress))
				using (var writer = new StreamWriter(compressed)) {
					_serializer.Serialize(writer, obj);
				}
			}

			state.request.BeginGetResponse(
				r => OnGetResponse (r), 
				state
			);
		}
		catch (Exception e) {
			state.task.SetException(e);
		}
	}

	void OnGetResponse(IAsyncResult result) {
		var state = (RequestState)result.AsyncState;
		try {

			using(var response = state.request.EndGetResponse(result) as HttpWebResponse) {

				//Handle PostDrawing which only returns a header
				if (state.headerOnly) {
					var location = response.Headers["Location"];
					if(!String.IsNullOrEmpty(location)) {
						state.task.SetResult(location);
					}
					else {
						// A response without a Location header fails the task and reports the
						// status code.
						state.task.SetException(new Exception("Location is blank, StatusCode: " + response.StatusCode));
					}
				}
				else {
					using(Stream responseStream = response.GetResponseStream()) {
						using (var gzip = new GZipStream(responseStream, CompressionMode.Decompress)) {
							using(var reader = new StreamReader(gzip)) {
								var obj = _serializer.Deserialize(reader, state.responseType);
								state.task.SetResult(obj);
							}
						}
					}
				}
			}
		}
		catch (Exception e) {
			state.task.SetException(e);
		}
	}
}
