/*
 * Holds the process-wide server selection and endpoint URLs. changeServer sets the environment
 * code, fills the URLs only for the two sandbox choices, and clears parsed server info.
 * ParseServerInfo then stores a parsed ServerInfo and copies its URLs.
 */
using SylaVo.Network;
using System;

public class NetworkConfig
{
	private static string _serverName;

	private static string _environment;

	public static string ApiServerUrl {
		get;
		private set;
	}

	public static string WebViewServerUrl {
		get;
		private set;
	}

	public static string AssetBundlesUrl {
		get;
		private set;
	}

	public static ServerInfo ServerInfo {
		get {
			return NetworkConfig._serverInfo;
		}
	}

	public static string ServerName {
		get {
			return NetworkConfig._serverName;
		}
	}

	public static string Environment {
		get {
			return NetworkConfig._environment;
		}
	}

	/// <summary>
	/// True only after changeServer("Rvw env") has set the environment code.
	/// </summary>
	public static bool IsReviewing {
		get {
			return NetworkConfig._environment == "rvw";
		}
	}

	static NetworkConfig()
	{
		NetworkConfig._serverName = string.Empty;
		NetworkConfig._environment = string.Empty;
		NetworkConfig.ApiServerUrl = string.Empty;
		NetworkConfig.WebViewServerUrl = string.Empty;
		NetworkConfig.AssetBundlesUrl = string.Empty;
		// The static constructor runs before the first use of any NetworkConfig member, so
		// production is already selected whenever a value is read.
		NetworkConfig.changeServer("Prod env");
	}

	public static void changeServer(string serverName)
	{
		switch (serverName) {
			case "Dev env":
				NetworkConfig._environment = "dev";
				break;
			case "Test env":
				NetworkConfig._environment = "test";
				break;
			case "Stag env":
				NetworkConfig._environment = "stag";
				break;
			case "Rvw env":
				NetworkConfig._environment = "rvw";
				break;
			case "Prod env":
				NetworkConfig._environment = "prod";
				break;
			// Only the two sandbox choices set URLs here; the other environments keep whatever
			// URLs are already set until ParseServerInfo replaces them.
			case "Local Sandbox":
				NetworkConfig._environment = "sbox";
				string text = "http://127.0.0.1";
				NetworkConfig.ApiServerUrl = text + ":8080/index.php/api";
				NetworkConfig.WebViewServerUrl = text + ":8081";
				NetworkConfig.AssetBundlesUrl = text + ":8082";
				break;
			case "Custom Sandbox":
				NetworkConfig._environment = "sbox";
				string text2 = "http://192.168.10.19";
				NetworkConfig.ApiServerUrl = text2 + ":8080/index.php/api";
				NetworkConfig.WebViewServerUrl = text2 + ":8081";
				NetworkConfig.AssetBundlesUrl = text2 + ":8082";
				break;
			default:
				// Unknown names throw before any field changes, so the previous selection stays in
				// effect.
				throw new ArgumentException(string.Format("Server name not supported: {0}", serverName));
		}
		// ServerInfo reads null after a switch until ParseServerInfo succeeds again.
		NetworkConfig._serverInfo = null;
		NetworkConfig._serverName = serverName;
	}


	private static ServerInfo _serverInfo;

	public static bool ParseServerInfo(string jsonText)
	{
		ServerInfo serverInfo = new ServerInfo(jsonText, AppInfo.bundleVersion);
		// On a failed parse nothing is changed: the previous ServerInfo and URLs stay, and false
		// is returned.
		if (!serverInfo.parseFailed) {
			NetworkConfig._serverInfo = serverInfo;
			NetworkConfig.ApiServerUrl = serverInfo.apiServerUrl;
			NetworkConfig.WebViewServerUrl = serverInfo.webViewServerUrl;
			NetworkConfig.AssetBundlesUrl = serverInfo.assetBundlesUrl;
		}
		return !serverInfo.parseFailed;
	}
}
