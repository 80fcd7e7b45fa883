/*
 * Parses server-info JSON to decide whether the app must update and whether maintenance is
 * running. The constructor runs Parse and turns any exception into parseFailed, so callers check
 * the flags instead of catching. When the app is too old, Parse returns right after the version
 * check. In that case the times, URLs and underMaintenance keep their defaults, so
 * appVersionTooLow should be read first.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace SylaVo.Network
{
    public class ServerInfo
    {
        public ServerInfo(string jsonText, string appVersion)
        {
            this.parseFailed = false;
            this.appVersionTooLow = false;
            this.appVersion = appVersion;
            try {
                Parse(jsonText, appVersion);
            } catch (Exception e) {
                this.parseFailed = true;
                Debug.LogError("Parse server info failed: " + e.Message);
            }
        }

        public bool parseFailed { get; private set; }
        public bool appVersionTooLow { get; private set; }
        public bool underMaintenance { get; private set; }

        public string appVersion { get; private set; }
        public string minimumVersion { get; private set; }
        public DateTime maintainStartTime { get; private set; }
        public DateTime maintainEndTime { get; private set; }
        public string apiServerUrl { get; private set; }
        public string webViewServerUrl { get; private set; }
        public string assetBundlesUrl { get; private set; }

        public void Parse(string jsonText, string appVersion)
        {
            var json = JSON.Parse(jsonText);
            // A missing minimumVersion ends the parse, and the constructor then sets parseFailed.
            if (json["minimumVersion"] == null) {
                throw new Exception("minimum value not found");
            }

            if (IsAppVersionTooLow(appVersion, json["minimumVersion"].Value)) {
                this.appVersionTooLow = true;
                return;
            }

            // Convert.ToDateTime parses with the current culture and gives DateTime.MinValue for a
            // null string.
            this.maintainStartTime = Convert.ToDateTime((string)json["maintainStartTime"]);
            this.maintainEndTime = Convert.ToDateTime((string)json["maintainEndTime"]);
            this.apiServerUrl = (string)json["apiServerUrl"];
            this.webViewServerUrl = (string)json["webViewServerUrl"];
            this.assetBundlesUrl = (string)json["assetBundlesUrl"];

            var now = System.DateTime.Now;
            // Maintenance is the half-open span [start, end) measured against local time. With
            // 10:00 to 12:00, 11:59 is inside and 12:00 is not.
            this.underMaintenance = (this.maintainStartTime <= now) && (now < this.maintainEndTime);
        }

        /// <summary>
        /// Compares with System.Version, so each part is numeric: 1.2.0 against a minimum of 1.10.0
        /// is too low because 2 &lt; 10. A string that Version cannot parse is logged and rethrown.
        /// </summary>
        private bool IsAppVersionTooLow(string appVersionString, string minimumVersionString)
        {
            Version appVer = null;
            Version minVer = null;

            try {
                appVer = new Version(appVersionString);
            } catch (Exception) {
                Debug.LogError(string.Format("Parse appVersion \"{0}\" failed", appVersionString));
                throw;
            }

            try {
                minVer = new Version(minimumVersionString);
            } catch (Exception) {
                Debug.LogError(string.Format("Parse minimumVersion \"{0}\" failed", minimumVersionString));
                throw;
            }

            return appVer < minVer;
        }
    }
}
