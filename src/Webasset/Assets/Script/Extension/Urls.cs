/*
 * Builds the store, support, server-info and web-view URLs the client opens. Web-view addresses
 * join NetworkConfig.WebViewServerUrl, a path with PlatformTag substituted, and a query carrying
 * AppInfo.bundleVersion. The getters recompute the string on every read, so they always reflect
 * the current config values.
 */
using System;
using UnityEngine;

public class Urls {
	public static readonly string GooglePlay = "https://play.google.com/store/apps/details?id=" + "APP_PACKAGE_ID";
	public static readonly string AppStore = "https://itunes.apple.com/app/idAPP_STORE_ID";
	public static readonly string CodeReceive = "https://www.game-site.example/code_receive/receive.php";
	public static readonly string CustomerService = "https://" + "support-desk" + ".example/" + "hc/zh-tw";

	public static string ServerInfo(string env)
	{
		switch (env) {
		case "dev":
		case "test":
			return string.Format ("http://dev-assets.example/server-info/{0}.json", env);
		case "rvw":
		case "stag":
		case "prod":
			return string.Format ("https://assets.example/server-info/{0}.json", env);
		case "sbox":
			Debug.LogWarning ("Server info is not required in sandbox env");
			return string.Empty;
		default:
			throw new ArgumentException ("Unsupported env: " + env);
		}
	}

	public static string OpeningMovie {
		get {
			return NetworkConfig.AssetBundlesUrl + "/movies/opening.m4v";
		}
	}

	public static string WebViewTop {
		get { return MakeWebViewByPlatform("/top_{0}.php"); }
	}

	public static string WebViewFirstAgreement {
		get { return MakeWebViewByPlatform("/article/userterms_first_{0}.php"); }
	}

	public static string WebViewHelp {
		get { return MakeWebViewByPlatform("/article/help_{0}.php"); }
	}

	public static string WebViewMaintenance {
		get { return MakeWebViewByPlatform("/article/maintenance_{0}.php"); }
	}

	public static string WebViewUpdate {
		get { return MakeWebViewByPlatform("/article/update_{0}.php"); }
	}

	public static string PlatformTag {
		get {
			// Fixed here, so every {0} page path and every [OS] marker resolves to "and".
			return "and";
		}
	}

	private static string MakeWebViewByPlatform(string path) {
		// For example, "/article/help_{0}.php" becomes the server root +
		// "/article/help_and.php?ver=" + bundle version.
		return NetworkConfig.WebViewServerUrl + String.Format(path, PlatformTag) + WebViewQueryString;
	}

	public static string[] GetInternalUrls() {
		// A new array is built on each call, so callers may change it freely.
		string[] urls = new string[]{
			NetworkConfig.WebViewServerUrl,
			"file://", 
			"jar:file://"
		};
		return urls;
	}

	public static string WebViewFromEventUrl (string eventUrl) {
		// For example, "WV_event_[OS].php" becomes "event_and.php". Every "WV_" occurrence is
		// removed, not only a leading one, and a null eventUrl throws.
		string url = eventUrl.Replace ("[OS]", PlatformTag).Replace ("WV_", string.Empty);
		return NetworkConfig.WebViewServerUrl + "/" + url + WebViewQueryString;
	}

	public static string WebViewQueryString {
		get {
			return String.Format ("?ver={0}", AppInfo.bundleVersion);
		}
	}
}
