/*
 * Sends one request to a web server and hands the parsed reply to a callback. Instance creates a
 * fresh GameObject carrying this component. SendRequest turns the Request's data into JSON, adds
 * api and api_version, optionally encrypts it and starts AsyncProtocol. That coroutine posts the
 * form, waits up to _timeout seconds, builds the Response through PreProcessResponse, calls the
 * delegate whatever the outcome and then destroys its GameObject. As a result, each instance
 * serves a single request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using WebProtocol;

public class WebProtocolManager : MonoBehaviour
{
	public delegate void ResponseDelegate(WebProtocol.Response response);
	ResponseDelegate _responseDelegate;

	/// <summary>
	/// Seconds, summed from per-frame Time.deltaTime in AsyncProtocol.
	/// </summary>
	private const float _timeout = 10;
	
	WebProtocol.Request _request;

	bool _isLog = true;
	/// <summary>
	/// When set, the JSON request is posted through Encoder.AES_encrypt and the reply text passes
	/// through Encoder.AES_decrypt before parsing.
	/// </summary>
	bool _isEncrypt = true;
	
	string _hostname = string.Empty;
	
	public static WebProtocolManager Instance()
	{
		var obj = new GameObject();
		obj.name = "WebProtocolManager";
		return obj.AddComponent<WebProtocolManager>();
	}

	void Log(string log)
	{
		if(_isLog == false)
			return;
		var now = "[" + System.DateTime.Now + "] ";
		Debug.Log(now + log);
	}
	
	void Close()
	{
		Destroy(gameObject);
	}
	
	public void SetHostname(string hostname)
	{
		_hostname = hostname;
	}
	
	/// <summary>
	/// Returns false without sending and without destroying the object when no hostname has been
	/// set.
	/// </summary>
	public bool SendRequest(Request request, ResponseDelegate responseDelegate)
	{
		if(_hostname == string.Empty)
			return false;
		
		return SendRequest(_hostname, request, responseDelegate);
	}
	
	public bool SendRequest(string hostname, Request request, ResponseDelegate responseDelegate)
	{
		_hostname = hostname;
		_request = request;
		_responseDelegate = responseDelegate;

		// A null data table is refused and the object destroyed at once, so the delegate is never
		// called for it.
		Hashtable data = request.GetRequestData();
		
		if(data == null)
		{
			Log("[[SendRequest]] ERROR ( " + request.ToString() + " ) require datas are null or empty");
			Close();
			return false;
		}
		
		if(data.ContainsKey(string.Empty))
			data.Remove(string.Empty);
		
		// Derives the api name from the request's ToString, which by default is the full type
		// name. "WebProtocol.ToServer.AddTimeattackRankV2" is lowercased, keeps
		// "addtimeattackrankv2" after the last dot, then is cut at its last 'v' past the first
		// character, giving "addtimeattackrank". The cut falls at the last 'v' wherever it is, not
		// only before digits.
		string api = request.ToString().ToLower();
		
		var index = api.LastIndexOf('.') + 1;
		api = api.Substring(index);
		
		index = api.LastIndexOf('v');
		if(index > 0)
			api = api.Substring(0, index);
		
		data.Add("api", api);
		data.Add("api_version", request.api_version);
		
		WWWForm addingForm = new WWWForm();
		
		string s = Encoder.JsonEncode(data);
		
		Log("[[SendRequest]] ( " + _request.ToString() + " ) send! : " + s);
		
		if(_isEncrypt)
		{
			addingForm.AddField("request", Encoder.AES_encrypt(s));
		}
		else
		{
			addingForm.AddField("request", s);
		}
		
		StartCoroutine(AsyncProtocol(_hostname, addingForm));
		
		return true;
	}
	
	IEnumerator AsyncProtocol(string connectUrl, WWWForm addingForm)
	{
		// When the shared Cookie returns headers, the form's raw bytes are posted with those
		// headers; otherwise the form is posted as it is.
		Dictionary<string, string> header = Cookie.GetSharedInstance().GetCookie();
		
		WWW www = null;
		
		if(header != null)
		{
			www = new WWW(connectUrl, addingForm.data, header);
		}
		else
		{
			www = new WWW(connectUrl, addingForm);
		}

		float progressTime = 0.0f;
		
		// Stops on completion, on an error, or once about 10 seconds of frame time have passed; an
		// unfinished request is disposed below.
		while(!www.isDone && www.error == null && progressTime < _timeout)
		{
			progressTime += Time.deltaTime;
			yield return 0;
		}

		
		if(www.error != null)
		{
			Log("[[AsyncRequest]] ERROR " + www.error);
		}
		else if(progressTime >= _timeout)
		{
			Log("[[AsyncRequest]] TIMEOUT " + progressTime);
		}
		else
		{
			Log("[[AsyncRequest]] " + connectUrl + " Request success! duration : " + progressTime + " ( " + www.size + " )");
		}

		// Runs whether the request succeeded, failed or timed out; the Response's code and message
		// tell these cases apart.
		_responseDelegate(PreProcessResponse(www));
		www.Dispose();
		
		Close();
	}

	WebProtocol.Response PreProcessResponse(WWW www)
	{
		WebProtocol.Response response = _request.GetResponseInstance();

		
		// An unfinished request is treated as a timeout: code -1 with "request time out", with the
		// message replaced by the WWW error text when there is one.
		if(www == null || www.error != null || www.isDone == false)
		{
			response.code = -1;
			response.message = "request time out";
			if(www != null && www.error != null)
				response.message = www.error;
			return response;
		}
		
		string text = www.text;

		if(_isEncrypt)
		{
			text = Encoder.AES_decrypt(text);
		}

		JSONNode json = JSON.Parse(text);
		
		Log("[[ProcessResponse]] ( " + response.ToString() + " ) received! : " + text);
		
		// A reply that fails to parse, or lacks code or data, gets code -1 and "invalid response
		// data".
		if(json == null || json["code"] == null || json["data"] == null)
		{
			response.code = -1;
			response.message = "invalid response data";
			return response;
		}
		
		response.code = json["code"].AsInt;

		// Only code 0 reaches ProcessWWW and then ProcessResponse, which receives the data node's
		// JSON text. Any other code leaves message empty and puts the data only in the log.
		if(response.code == 0)
		{
			response.ProcessWWW(www);
			response.ProcessResponse(json["data"].ToString());
		}
		else
		{
			Log("[[ProcessResponse]] protocol error message : " + json["data"].AsString);
		}

		return response;
	}
}
