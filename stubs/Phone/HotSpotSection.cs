// Stand-in for the phone's Wi-Fi plugin (Java class com.pgbrain.easylan.HotSpotSection), reached
// through AndroidJavaClass: Wi-Fi, the hotspot and mobile data over plain state. The networks in
// range are put there by the host or a test (InRange); nothing is dialled.
using System.Collections.Generic;
using System.Linq;

namespace com.pgbrain.easylan
{
    public static class HotSpotSection
    {
        static readonly Dictionary<string, string> inRange = new Dictionary<string, string>();
        static string[] lastScan = new string[0];
        static bool wifi, ap, data;

        /// <summary>The hotspot's name and key, as configApState was given them.</summary>
        public static string ApName { get; private set; }
        public static string ApKey { get; private set; }
        /// <summary>The Wi-Fi network this phone joined, or null.</summary>
        public static string Joined { get; private set; }
        public static int OSVersion = 19;

        /// <summary>A network comes in range, with its key.</summary>
        public static void InRange(string name, string key) { inRange[name] = key; }

        /// <summary>The phone as at switch-on: everything off, nothing in range.</summary>
        public static void Reset()
        {
            inRange.Clear(); lastScan = new string[0];
            wifi = ap = data = false;
            ApName = ApKey = Joined = null;
            OSVersion = 19;
        }

        // Wi-Fi and the hotspot share the radio: switching one on switches the other off.
        public static void TurnOn() { wifi = true; ap = false; }
        public static void TurnOFF() { wifi = false; Joined = null; }
        public static void TurnApOFF() { ap = false; }

        public static bool configApState(string name, string key)
        {
            TurnOFF();
            ApName = name; ApKey = key; ap = true;
            return true;
        }

        public static bool StartScan()
        {
            lastScan = wifi ? inRange.Keys.ToArray() : new string[0];
            return wifi;
        }

        public static string[] GetScanResult() { return lastScan; }
        public static bool isApOn() { return ap; }
        public static bool checkWifiState() { return wifi; }

        public static bool connect(string name, string key)
        {
            if (!wifi || name == null || !inRange.TryGetValue(name, out string k) || k != key) return false;
            Joined = name;
            return true;
        }

        public static bool EnableDisableMobileData(bool on) { data = on; return true; }
        public static int GetAndroidOSVersion() { return OSVersion; }
        public static bool GetMobileDataState() { return data; }
    }
}
