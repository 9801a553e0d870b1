// Stand-in for the Android activity that the game reaches through Unity's AndroidJavaClass and
// AndroidJavaObject (ads, analytics, rate, share, store pages, vibrate). It records each call for the
// host to print; its callbacks into the game come from the host as SendMessage.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call that reached the activity, as "Method(arguments)".</summary>
        public static List<string> calls = new List<string>();
        static string nativeAdsPath;

        internal static void Reset()
        {
            calls.Clear();
            nativeAdsPath = null;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "SetNativeAdsPath") nativeAdsPath = (string)args[0];
        }

        // IsNativeAdLoaded: the Java side writes the ad's image into the native ads folder once an ad
        // has loaded.
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            bool loaded = methodName == "IsNativeAdLoaded" && nativeAdsPath != null
                && Directory.Exists(nativeAdsPath) && Directory.GetFiles(nativeAdsPath, "*.png").Length > 0;
            return (T)(object)loaded;
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return new T();
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass() { }
        public AndroidJavaClass(string className) { }
    }
}
