using UnityEngine;
using System.Collections;
using MATSDK;
using System;
using Unity.Threading;
using System.Threading;
using System.Linq;

public class SharingService
{
	public static readonly SharingService instance;
	public bool recievedDrawing;
	public DrawingData drawing;
	/// <summary>
	/// Maps a drawing key to its gallery submission URL, so a repeated community share reopens that
	/// URL without posting again.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, string> _communityCache = new System.Collections.Generic.Dictionary<string, string>();
	protected readonly HttpClient httpClient = new HttpClient();
	/// <summary>
	/// Passed to PostDrawing by Share; the Steam subclass turns it off.
	/// </summary>
	protected bool shorten = true;

	static SharingService()
	{
		// Windows editor and player both get the Steam subclass, and unlisted platforms get the
		// base class.
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
				instance = new SteamSharingService();
				break;

			case RuntimePlatform.IPhonePlayer:
				instance = new iOSSharingService();
				break;

			case RuntimePlatform.Android:
				instance = new AndroidSharingService();
				break;

			case RuntimePlatform.WSAPlayerARM:
			case RuntimePlatform.WSAPlayerX64:
			case RuntimePlatform.WSAPlayerX86:
				instance = new WindowsSharingService();
				break;

			default:
				instance = new SharingService();			
				break;
		}
	}


	protected SharingService()
	{
		MATDelegate.DeepLinkReceived += delegate (string url)
		{
			if (!string.IsNullOrEmpty(url) && url.Contains("epic2://"))
			{
				OnDrawing(url.Replace("epic2://", string.Empty));
			}
		};
	}

	public virtual void Initialize()
	{

	}

	public virtual void Update()
	{
		
	}

	/// <summary>
	/// Yields each frame until the post completes. On success the returned URL goes to ShareUrl;
	/// otherwise the error callback receives the exception or a cancellation error.
	/// </summary>
	public IEnumerable Share(DrawingData drawing, Action<Exception> errorCallback) 
	{
		Task<string> task = httpClient.PostDrawing(drawing, shorten);
		while (!task.isCompleted)
		{
			yield return null;
		}

		if (task.isSuccessful)
		{
			ShareUrl(drawing, task.Result);
		}
		else if (task.exception != null)
		{
			Debug.Log("Error Sharing: " + task.exception);
			if (errorCallback != null)
				errorCallback(task.exception);
		}
		else
		{
			// No exception, just not finished, so must of been cancelled
			if (errorCallback != null)
				errorCallback(new Exception("Cancelled by user"));
		}
	}

	public IEnumerable ShareCommunity(DrawingData drawing, Action<Exception> errorCallback)
	{		
		string guid = drawing.GetKey();
		string url;
		// A cached URL is opened directly without yielding.
		if (_communityCache.TryGetValue(guid, out url) && !string.IsNullOrEmpty(url))
		{
			FileService.instance.OpenUrl(url);
		}
		else
		{
			Task<string> task = httpClient.PostDrawing(drawing, false);
			while (!task.isCompleted)
			{
				yield return null;
			}

			if (task.isSuccessful)
			{
				string title = string.Empty;
				if (drawing.name != null)
					title = drawing.name.Trim();
				AnalyticsService.instance.ShareDrawingCommunity(drawing);
				// The api id is the segment after the first '='; for example, "x?id=abc" gives
				// "abc". The title is the trimmed drawing name, or empty when the name is null.
				string[] urlParts = task.Result.Split('=');
				string apiId = urlParts[1];
				url = "http://gallery.sketchgame.example/drawings/submit?drawing[title]=" + Uri.EscapeUriString(title) + "&drawing[api_id]=" + apiId + "&drawing[type]=" + drawing.type;				
				_communityCache[guid] = url;
				FileService.instance.OpenUrl(url);
			}
			else if (task.exception != null)
			{
				Debug.Log("Error Sharing: " + task.exception);
				if (errorCallback != null)
					errorCallback(task.exception);
			}
			else
			{
				// No exception, just not finished, so must of been cancelled
				if (errorCallback != null)
					errorCallback(new Exception("Cancelled by user"));
			}
		}
	}

	/// <summary>
	/// The base version only records analytics; subclasses override it to present the URL.
	/// </summary>
	protected virtual void ShareUrl(DrawingData drawing, string text)
	{
		AnalyticsService.instance.ShareDrawing(drawing);
	}

	public void UseDrawing()
	{
		AnalyticsService.instance.UseDrawing(drawing);
		recievedDrawing = false;
	}

	/// <summary>
	/// The wait runs on a pool thread so the caller is not blocked. drawing is set before
	/// recievedDrawing, so a reader that sees the flag also sees the drawing.
	/// </summary>
	public virtual void OnDrawing(string drawingId)
	{
		Task<DrawingData> task = httpClient.GetDrawing(drawingId);
		ThreadPool.QueueUserWorkItem(_ => {
			task.Wait();

			if (task.isSuccessful)
			{
				drawing = task.Result;
				recievedDrawing = true;
			}
			else
			{
				Debug.Log("Error Opening Drawing: " + task.exception);
			}
		});
	}
}
