/*
 * Holds server and store addresses: NetworkUrl carries a data version list and six URLs, and
 * NetworkURLHolder keeps one static copy of each URL for the whole process.
 */
using UnityEngine;

public class DataVersion {
	public string name = string.Empty;
	public string version = string.Empty;
}
public class NetworkUrl {
	public DataVersion[] data;

	public string web_server_url = string.Empty;
	public string asset_bundle_url = string.Empty;
	public string realtime_server_url = string.Empty;
	public string google_store_url = string.Empty;
	public string one_store_url = string.Empty;
	public string app_store_url = string.Empty;
}

public static class NetworkURLHolder {
	/// <summary>
	/// Every field starts as string.Empty, so a read before assignment returns an empty string
	/// rather than null.
	/// </summary>
	public static string WebServerURL = string.Empty;
	public static string AssetBundleURL = string.Empty;
	public static string RealTimeServerURL = string.Empty;
	public static string GoogleStoreURL = string.Empty;
	public static string OneStoreURL = string.Empty;
	public static string AppStoreURL = string.Empty;
}
