/*
 * Works out the application version and an OS name once, at construction. GetVersion starts from
 * Environment.OSVersion and replaces it with the registry ProductName when that can be read.
 */
using System;
using System.Reflection;
using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Core
{
    public class RuntimeInfo : IRuntimeInfo
    {
        public string AppVersion { get; }

        public RuntimeInfo()
        {
            AppVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            OsVersion = GetVersion();
        }

        public string OsVersion{ get; }
        public static string GetVersion()
        {
            string osVersion =Environment.OSVersion.ToString() ;
            try
            {
                var productNameKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows NT\CurrentVersion";
                var key = Microsoft.Win32.Registry.LocalMachine;
                using (var subKey = key.OpenSubKey(productNameKey))
                {
                    // If the key or its value is missing, the null checks keep the
                    // Environment.OSVersion string.
                    osVersion = subKey?.GetValue("ProductName")?.ToString() ?? osVersion;
                }
            }
            catch {} // Can happen if registry queries are disabled through Group Policy settings.

            return osVersion;
        }
    }
}
