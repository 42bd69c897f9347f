/*
 * Stores the remembered account, remember flag and code in the registry and reads single values
 * back. WriteRegistry always writes under HKEY_CURRENT_USER, while GetRegistryValue takes the hive
 * by name. Both log failures instead of throwing.
 */
using Microsoft.Win32;
using SkyTaskClient.Https;
using System;

namespace SkyTaskClient.Helper
{
    /// <summary>
    /// 注册表读写（记住账号密码）
    /// </summary>
    public static class RegistryOperation
    {
        public static string GetRegistryValue(string root, string subKey, string name)
        {
            try
            {
                // The root must be a RegistryHive member name, such as "CurrentUser"; a name like
                // "HKCU" throws and yields an empty string.
                RegistryHive hive = (RegistryHive)Enum.Parse(typeof(RegistryHive), root);
                using (RegistryKey key = RegistryKey.OpenBaseKey(hive, RegistryView.Default).OpenSubKey(subKey))
                {
                    // A missing subkey or value gives an empty string rather than null.
                    return key?.GetValue(name)?.ToString() ?? "";
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
                return "";
            }
        }

        public static void WriteRegistry(string account, bool rememberState, string subKey, string code)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(subKey))
                {
                    key.SetValue("account", account);
                    // The bool is stored as text, "True" or "False", because SetValue with no
                    // value kind writes non-numeric objects as strings.
                    key.SetValue("rememberState", rememberState);
                    key.SetValue("code", code);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
            }
        }
    }
}
