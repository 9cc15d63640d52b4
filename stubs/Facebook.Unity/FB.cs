// Stand-in for the Facebook SDK: Init and login succeed for a local user whose id and name come
// from the environment (FB_USER_ID, FB_USER_NAME); FB.API answers "me" graph calls from that user.
// Init completes on the next frame, as the SDK's does (scripts subscribe in Start to an Init made
// in Awake); login and graph calls answer at once. The login is kept in the data folder
// (facebook_login.txt), as the SDK keeps its token on the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }

		public Result(Dictionary<string, object> values)
		{
			ResultDictionary = values;
			RawResult = JsonSerializer.Serialize(values);
		}
	}

	public class AccessToken
	{
		/// <summary>
		/// Null while logged out.
		/// </summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
	}

	public static class FB
	{
		const string LOGIN_FILE = "facebook_login.txt";

		/// <summary>
		/// The local user's id: FB_USER_ID, or 100000000000001.
		/// </summary>
		internal static string UserId
		{
			get { return setting("FB_USER_ID", "100000000000001"); }
		}

		/// <summary>
		/// The local user's name: FB_USER_NAME, or Local Player.
		/// </summary>
		internal static string UserName
		{
			get { return setting("FB_USER_NAME", "Local Player"); }
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// A login kept from an earlier run is restored.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			GameObject go = new GameObject("Facebook");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<FacebookInit>().onInitComplete = onInitComplete;
		}

		internal static void completeInit(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (File.Exists(loginPath()))
			{
				setToken();
			}
			System.Console.WriteLine("[Facebook] initialized" + (IsLoggedIn ? ", logged in as " + UserName : ""));
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			setToken();
			File.WriteAllText(loginPath(), UserId);
			System.Console.WriteLine("[Facebook] logged in as " + UserName + " (" + UserId + ") with " + string.Join(", ", permissions));

			Dictionary<string, object> values = new Dictionary<string, object>();
			values["user_id"] = UserId;
			values["access_token"] = AccessToken.CurrentAccessToken.TokenString;
			values["granted_permissions"] = string.Join(",", permissions);
			if (callback != null)
			{
				callback(new Result(values));
			}
		}

		/// <summary>
		/// Answers "me" (and "me?fields=a,b") with the local user's id and name; any other query
		/// answers an error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			string[] parts = query.Split('?');
			Dictionary<string, object> values = new Dictionary<string, object>();
			Result result;
			if (parts[0].Trim('/') == "me" && IsLoggedIn)
			{
				values["id"] = UserId;
				values["name"] = UserName;
				result = new Result(values);
			}
			else
			{
				result = new Result(values);
				result.Error = "Unsupported graph call: " + query;
			}
			System.Console.WriteLine("[Facebook] graph " + method + " " + query + ": " + (result.Error ?? result.RawResult));
			if (callback != null)
			{
				callback(result);
			}
		}

		static void setToken()
		{
			AccessToken.CurrentAccessToken = new AccessToken { TokenString = "local-token-" + UserId, UserId = UserId };
		}

		static string loginPath()
		{
			return Path.Combine(Application.persistentDataPath, LOGIN_FILE);
		}

		static string setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}

	/// <summary>
	/// Completes FB.Init on its first Update, then goes.
	/// </summary>
	class FacebookInit : MonoBehaviour
	{
		public InitDelegate onInitComplete;

		void Update()
		{
			Destroy(gameObject);
			FB.completeInit(onInitComplete);
		}
	}
}
