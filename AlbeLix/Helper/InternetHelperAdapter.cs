/*
 * Implements IInternetHelper by fetching a small file over HTTP to test connectivity and by
 * forwarding URL opening to InternetHelper.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AlbeLix.Interfaces;
using CytaLin.Commons.Interfaces;

namespace AlbeLix.Helper;
public sealed class InternetHelperAdapter : IInternetHelper
{
	private readonly ICytaLin _log;

	public InternetHelperAdapter(ICytaLin log)
	{
		_log = log;
	}

	private const string TestUrl = "https://www.vendor.example/IsOnline.txt"; //this is the smallest file we have on the webserver
	/// <summary>
	/// A reply slower than one second counts as offline, because the timeout throws and the catch
	/// returns false.
	/// </summary>
	private const int TimeoutMilliseconds = 1000;

	public async Task<bool> IsOnline()
	{
		try
		{
			using HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds) };
			HttpResponseMessage response = await httpClient.GetAsync(TestUrl);
			// A non-success status also returns false, but without logging.
			return response.IsSuccessStatusCode;
		}
		catch (Exception ex)
		{
			_log.Error("No Internet connection", ex);
			return false;
		}
	}

	public bool OpenUrl(string website)
	{
		return InternetHelper.OpenUrl(website);
	}
}
