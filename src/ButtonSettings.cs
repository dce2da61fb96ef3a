/*
 * Stores the tray utility's joystick, key and timing settings as key/value pairs in one section of
 * an INI file, through the Win32 private-profile functions. Each public property forwards to a
 * typed read or write helper. Reads pass the property's default to the native call, so a missing
 * key comes back as that default text, which is then parsed. String values are wrapped in brackets
 * on write and unwrapped on read. The file path is resolved on first access and cached.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Button_Tray_Utility
{
    /// <summary>
    /// Provides wrapper API to allow single implmenation for setting
    /// and getting application user settings
    /// </summary>
    public static class ButtonSettings
    {
        #region Fields
        /// <summary>
        /// Every setting is read from and written to this one section.
        /// </summary>
        private const string IniSection = "General";
        #endregion

        #region API Functions
        [DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        [DllImport("kernel32.dll")]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);
        #endregion

        #region Properties
        public static bool UseJoystick
        {
            get { return ReadBoolValue("UseJoystick", false); }
            set { WriteBoolValue("UseJoystick", value); }
        }

        public static uint JoyDevId
        {
            // The value is kept as an int in the file and cast back to uint here.
            get { return (uint)ReadIntValue("JoyDevId", 0); }
            set { WriteIntValue("JoyDevId", (int)value); }
        }

        public static int JoyPressInterval
        {
            get { return ReadIntValue("JoyPressInterval", 200); }
            set { WriteIntValue("JoyPressInterval", value); }
        }

        public static string ShortPressKeys
        {
            get { return ReadStringValue("ShortPressKeys"); }
            set { WriteStringValue("ShortPressKeys", value); }
        }

        public static string ShortPressKeysAlt
        {
            get { return ReadStringValue("ShortPressKeysAlt"); }
            set { WriteStringValue("ShortPressKeysAlt", value); }
        }

        public static string LongPressKeys
        {
            get { return ReadStringValue("LongPressKeys"); }
            set { WriteStringValue("LongPressKeys", value); }
        }

        public static bool VixWinMode
        {
            get { return ReadBoolValue("VixWinMode", false); }
            set { WriteBoolValue("VixWinMode", value); }
        }

        public static int VixWinGraphDelay
        {
            get { return ReadIntValue("VixWinGraphDelay", 1000); }
            set {WriteIntValue("VixWinGraphDelay", value); }
        }

        public static int VixWinButtonDelay
        {
            get { return ReadIntValue("VixWinButtonDelay", 200); }
            set { WriteIntValue("VixWinButtonDelay", value); }
        }

		/// <summary>
		/// An empty value means the path is not resolved yet, so the folder lookup and creation in
		/// GetAppDataPath run only once.
		/// </summary>
		static string _iniPath = string.Empty;
		static string IniPath
		{
			get
			{
				if (string.IsNullOrEmpty(_iniPath))
				{
					_iniPath = Path.Combine(GetAppDataPath(), "ButtonSettings.ini");
				}			

				return _iniPath;
			}
		}
        #endregion

        #region Privates
        private static string GetAppDataPath()
        {
            // CommonAppDataPath ends in a product-version folder; taking its parent keeps one
            // settings file for every version of the application.
            string applicationSettingsPath = Path.GetDirectoryName(Application.CommonAppDataPath);

            if (string.IsNullOrEmpty(applicationSettingsPath))
                throw new Exception("Could not retrieve the CommonAppDataPath.");

            if (!Directory.Exists(applicationSettingsPath))
                Directory.CreateDirectory(applicationSettingsPath);

            return applicationSettingsPath;
        }

        static bool ReadBoolValue(string propertyName, bool defaultValue)
        {
            // The native call truncates values longer than this 256-character buffer.
            StringBuilder sb = new StringBuilder(256);
            GetPrivateProfileString(IniSection, propertyName, defaultValue.ToString(), sb, (uint)sb.Capacity, IniPath);

            // bool.Parse throws on anything but True or False (any case), such as a hand-edited
            // value; WriteBoolValue writes bool.ToString, which parses back.
            return bool.Parse(sb.ToString());
        }

		static void WriteBoolValue(string propertyName, bool value)
		{
			WritePrivateProfileString(IniSection, propertyName, value.ToString(), IniPath);
		}

		static int ReadIntValue(string propertyName, int defaultValue)
		{
			StringBuilder sb = new StringBuilder(256);
			GetPrivateProfileString(IniSection, propertyName, defaultValue.ToString(), sb, (uint)sb.Capacity, IniPath);

			// int.Parse throws if the stored text is not a whole number.
			return int.Parse(sb.ToString());
		}

		static void WriteIntValue(string propertyName, int value)
		{
			WritePrivateProfileString(IniSection, propertyName, value.ToString(), IniPath);
		}

		static string ReadStringValue(string propertyName)
		{
			StringBuilder sb = new StringBuilder(256);
			// The empty default means a missing key returns an empty string.
			GetPrivateProfileString(IniSection, propertyName, string.Empty, 
                sb, (uint)sb.Capacity, IniPath);

            string retstring = sb.ToString();
            // remove [ and ]
            if (retstring.Length > 0 && retstring[0] == '[')
            {
                retstring = retstring.Length > 1 ? retstring.Substring(1, retstring.Length - 1) : string.Empty;
            }
            // This runs after the leading strip, so at most one bracket is removed from each end;
            // for example "[ctrl c]" becomes "ctrl c", and "[]" first becomes "]" and then "".
            if (retstring.Length > 0 && retstring[retstring.Length - 1] == ']')
            {
                retstring = retstring.Length > 1 ? retstring.Substring(0, retstring.Length - 1) : string.Empty;
            }

            return retstring;
        }

        static void WriteStringValue(string propertyName, string value)
        {
            // surround value with [ ] to allow spaces
            value = '[' + value + ']';
            WritePrivateProfileString(IniSection, propertyName, value, IniPath);
        }
        #endregion
    }
}
