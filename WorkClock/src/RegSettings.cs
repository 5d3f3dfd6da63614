/*
 * Keeps per-user settings as named values under a subkey of HKEY_CURRENT_USER, along with two
 * trial timestamps under a separate subkey and an optional entry in the Windows Run key. Each
 * typed accessor passes a value name and a default to GetRegistryStringValue or
 * SetRegistryStringValue, and both open the settings subkey afresh on every call. Booleans are
 * stored and read back as the text "True" or "False". Reading a value that is absent writes its
 * default back, so the first read persists it. The setters need the subkey to exist already, which
 * CreateRegEntries ensures by creating it.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Text;

namespace WorkClock
{
	/// <summary>
	/// All members are static, so settings are shared process-wide and every read goes to the
	/// registry rather than a cache.
	/// </summary>
	public sealed class RegSettings
	{
		#region Class Members
		/// <summary>
		/// Subkey of HKEY_CURRENT_USER that holds both trial values, kept apart from regPath so
		/// that resetting settings does not touch it.
		/// </summary>
		private static string REG_TRIAL_CATEGORY    = "IDENTITIES";
		private static string REGKEY_TRIAL = "UserIDWC";
		private static string REGKEY_TRIAL_SEC = "UserIDWCSEC";
		private static string REG_CATEGORY    = "SOFTWARE";
		private static string REGKEY_COMPANY_NAME = "Ixteren";
		private static string REGKEY_APPLICATION_NAME   = "Time Aware";
		private static string REGKEY_APPLICATION_DIRECTORY = "AppDir";
		/// <summary>
		/// Path relative to HKEY_CURRENT_USER that every settings read and write opens; the
		/// permission demands prefix it with the hive name.
		/// </summary>
		public static string regPath    = REG_CATEGORY + "\\" + REGKEY_COMPANY_NAME + "\\" + REGKEY_APPLICATION_NAME;


		private static string REGKEY_SKINS_DIRECTORY = "SkinsDir";
		/// <summary>
		/// Relative folder name, stored as the default skins directory; callers resolve it against
		/// some base themselves.
		/// </summary>
		private static string IMPLICIT_SKINS_DIRECTORY = "Skins";
		private static string REGKEY_PREFERRED_SKIN = "Skin";

		private static string REGKEY_PREFERRED_CULTURE = "Culture";
		private static string IMPLICIT_PREFERRED_CULTURE = "en";

		private static string REGKEY_SHOW_SPLASH_SCREEN = "ShowSplashScreen";
		private static bool IMPLICIT_SHOW_SPLASH_SCREEN = true;

		/// <summary>
		/// Standard per-user Run key; Windows launches whatever command a value here holds when the
		/// user logs on.
		/// </summary>
		private static string REGPATH_RUN_TRAY_ON_STARTUP = @"Software\Microsoft\Windows\CurrentVersion\Run";
		private static string REGKEY_RUN_TRAY_ON_STARTUP = "CSTrayStartup";
		private static string EXENAME_RUN_TRAY_ON_STARTUP = "cstray.exe";

		/// <summary>
		/// The public value names below can be passed to the name-based methods in the Registry
		/// Methods region, which look up their defaults in Associations.
		/// </summary>
		public static string REGKEY_WIZARD_AND_NOT_CLASSIC = "WizardMode";
		private static bool IMPLICIT_WIZARD_AND_NOT_CLASSIC = true;
		public static string REGKEY_OPEN_AT_STARTUP   = "OpenAtStart";
		private static bool IMPLICIT_OPEN_AT_STARTUP   = false;
		public static string REGKEY_ALWAYS_ON_TOP    = "AlwaysOnTop";
		private static bool IMPLICIT_ALWAYS_ON_TOP    = false;
		public static string REGKEY_FULL_ROW_SELECT  = "FullRowSelect";
		private static bool IMPLICIT_FULL_ROW_SELECT  = true;
		public static string REGKEY_VIEW_ON_DOUBLE_CLICK   = "ViewOnActivate";
		private static bool IMPLICIT_VIEW_ON_DOUBLE_CLICK   = false;
		public static string REGKEY_CONFIRM_ON_CLOSE_ARCHIVE = "ConfirmClose";
		private static bool IMPLICIT_CONFIRM_ON_CLOSE_ARCHIVE = true;
		public static string REGKEY_CONFIRM_ON_EXIT  = "ConfirmExit";
		private static bool IMPLICIT_CONFIRM_ON_EXIT  = true;
		public static string REGKEY_CONFIRM_ON_DELETE_FILES = "ConfirmDelete";
		private static bool IMPLICIT_CONFIRM_ON_DELETE_FILES = true;
		public static string REGKEY_SHOW_DIALOG_AT_SUCCESS = "ShowSuccess";
		private static bool IMPLICIT_SHOW_DIALOG_AT_SUCCESS = true;
		public static string REGKEY_SHOW_DIALOG_AT_FAILURE = "ShowFailure";
		private static bool IMPLICIT_SHOW_DIALOG_AT_FAILURE = true;
		public static string REGKEY_SHOW_DIALOG_AT_CANCEL = "ShowCancel";
		private static bool IMPLICIT_SHOW_DIALOG_AT_CANCEL = false;
		public static string REGKEY_COMPRESSION      = "Compression";
		/// <summary>
		/// Compression is the only non-boolean entry in Associations.
		/// </summary>
		private static string IMPLICIT_COMPRESSION      = "Normal";

		/// <summary>
		/// Dictionary of reg key values and implicit values
		/// </summary>
		public static System.Collections.Specialized.StringDictionary Associations = new System.Collections.Specialized.StringDictionary();

		/// <summary>
		/// Runs once before the class is first used, filling Associations with 12 name/default
		/// pairs. Bool defaults become "True" or "False", which Convert.ToBoolean parses back.
		/// Splash screen, skin, culture and directory values are not in the table.
		/// </summary>
		static RegSettings()
		{
			Associations.Add(REGKEY_WIZARD_AND_NOT_CLASSIC, IMPLICIT_WIZARD_AND_NOT_CLASSIC.ToString());
			Associations.Add(REGKEY_OPEN_AT_STARTUP, IMPLICIT_OPEN_AT_STARTUP.ToString());
			Associations.Add(REGKEY_ALWAYS_ON_TOP, IMPLICIT_ALWAYS_ON_TOP.ToString());
			Associations.Add(REGKEY_FULL_ROW_SELECT, IMPLICIT_FULL_ROW_SELECT.ToString());
			Associations.Add(REGKEY_VIEW_ON_DOUBLE_CLICK, IMPLICIT_VIEW_ON_DOUBLE_CLICK.ToString());
			Associations.Add(REGKEY_CONFIRM_ON_CLOSE_ARCHIVE, IMPLICIT_CONFIRM_ON_CLOSE_ARCHIVE.ToString());
			Associations.Add(REGKEY_CONFIRM_ON_EXIT, IMPLICIT_CONFIRM_ON_EXIT.ToString());
			Associations.Add(REGKEY_CONFIRM_ON_DELETE_FILES, IMPLICIT_CONFIRM_ON_DELETE_FILES.ToString());
			Associations.Add(REGKEY_SHOW_DIALOG_AT_SUCCESS, IMPLICIT_SHOW_DIALOG_AT_SUCCESS.ToString());
			Associations.Add(REGKEY_SHOW_DIALOG_AT_FAILURE, IMPLICIT_SHOW_DIALOG_AT_FAILURE.ToString());
			Associations.Add(REGKEY_SHOW_DIALOG_AT_CANCEL, IMPLICIT_SHOW_DIALOG_AT_CANCEL.ToString());
			Associations.Add(REGKEY_COMPRESSION, IMPLICIT_COMPRESSION.ToString());
		}
		#endregion

		#region Registry Types
		public static string GetRegistryPath()
		{
			return regPath;
		}
		
		public static string GetAppPathKey()
		{
			return REGKEY_APPLICATION_DIRECTORY;
		}

		public static void CreateRegEntries()
		{
			// Code access check: throws SecurityException before any registry access if callers
			// lack write permission on the settings path.
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + regPath);
			regPermWrite.Demand();

			RegistryKey rk = null;
			//Create the application registry key we want to write to
			rk = Registry.CurrentUser.CreateSubKey(regPath);

			//Write the application directory and the default settings
			rk.SetValue(REGKEY_APPLICATION_DIRECTORY, Application.StartupPath);
			// Stores the relative name, not a full path.
			rk.SetValue(REGKEY_SKINS_DIRECTORY, IMPLICIT_SKINS_DIRECTORY);
			
			// Both trial values are overwritten with the current time on every call, not only when
			// the keys are missing.
			SetTrialKey();
			SetSecondTrialKey(DateTime.Now);
			// Each default is written unconditionally, replacing any earlier user choice. The
			// three show-dialog values are not written here; they are created lazily by the first
			// read of each.
			rk.SetValue(REGKEY_SHOW_SPLASH_SCREEN, IMPLICIT_SHOW_SPLASH_SCREEN);
			rk.SetValue(REGKEY_WIZARD_AND_NOT_CLASSIC, IMPLICIT_WIZARD_AND_NOT_CLASSIC);
			rk.SetValue(REGKEY_ALWAYS_ON_TOP, IMPLICIT_ALWAYS_ON_TOP);
			rk.SetValue(REGKEY_CONFIRM_ON_CLOSE_ARCHIVE, IMPLICIT_CONFIRM_ON_CLOSE_ARCHIVE);
			rk.SetValue(REGKEY_CONFIRM_ON_DELETE_FILES, IMPLICIT_CONFIRM_ON_DELETE_FILES);
			rk.SetValue(REGKEY_CONFIRM_ON_EXIT, IMPLICIT_CONFIRM_ON_EXIT);
			rk.SetValue(REGKEY_FULL_ROW_SELECT, IMPLICIT_FULL_ROW_SELECT);
			rk.SetValue(REGKEY_OPEN_AT_STARTUP, IMPLICIT_OPEN_AT_STARTUP);
			rk.SetValue(REGKEY_VIEW_ON_DOUBLE_CLICK, IMPLICIT_VIEW_ON_DOUBLE_CLICK);
			rk.SetValue(REGKEY_COMPRESSION, IMPLICIT_COMPRESSION);

			//Close the RegKey
			rk.Close();
		}

		/// <summary>
		/// Stores only the date part of now, so the time is midnight, in the trial subkey.
		/// CreateSubKey also creates the subkey if it is missing.
		/// </summary>
		public static void SetTrialKey()
		{
			
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + REG_TRIAL_CATEGORY);
			regPermWrite.Demand();

			RegistryKey rk = null;

			rk = Registry.CurrentUser.CreateSubKey(REG_TRIAL_CATEGORY );
			rk.SetValue(REGKEY_TRIAL, DateTime.Now.Date);

			rk.Close();
		}

		/// <summary>
		/// Unlike SetTrialKey, this stores the full timestamp passed in.
		/// </summary>
		public static void SetSecondTrialKey(DateTime time)
		{
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + REG_TRIAL_CATEGORY);
			regPermWrite.Demand();

			RegistryKey rk = null;

			rk = Registry.CurrentUser.CreateSubKey(REG_TRIAL_CATEGORY );
			rk.SetValue(REGKEY_TRIAL_SEC, time);

			rk.Close();

		}

		/// <summary>
		/// Returns the stored trial date, creating it as today's date on first use. A fresh profile
		/// therefore gets today at midnight, not an error.
		/// </summary>
		public static DateTime GetTrialDate()
		{
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + REG_TRIAL_CATEGORY);
			regPermWrite.Demand();

			RegistryKey rk = null;

			//Open the registry key for writing

			rk = Registry.CurrentUser.OpenSubKey(REG_TRIAL_CATEGORY, true);

			// A missing subkey is created by SetTrialKey and then reopened.
			if (rk == null)
			{
				SetTrialKey();
				rk = Registry.CurrentUser.OpenSubKey(REG_TRIAL_CATEGORY, true);

				// Falls back to 1 January of year 1 if the subkey still cannot be opened.
				if (rk == null)
					return new DateTime(1, 1, 1);
			}


			Object valObj = null;

			//Read the running values (or default if none is set yet)
			valObj = rk.GetValue(REGKEY_TRIAL);
	
			if (valObj == null)
			{
				SetTrialKey();
				// Rereading through the same open handle sees the value SetTrialKey just wrote
				// through its own handle.
				valObj = rk.GetValue(REGKEY_TRIAL);
	
				if (valObj == null)
					return new DateTime(1, 1, 1);
			}

			// The value was stored as the string form of a DateTime, so it is parsed back here
			// with the current culture.
			return Convert.ToDateTime(valObj);
		}


		/// <summary>
		/// Same flow as GetTrialDate, but it stores and returns the full current time, and its
		/// fallback is 1 January 3000 instead of year 1.
		/// </summary>
		public static DateTime GetSecondTrialDate()
		{
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + REG_TRIAL_CATEGORY);
			regPermWrite.Demand();

			RegistryKey rk = null;

			//Open the registry key for writing

			rk = Registry.CurrentUser.OpenSubKey(REG_TRIAL_CATEGORY, true);

			if (rk == null)
			{
				SetSecondTrialKey(DateTime.Now);
				rk = Registry.CurrentUser.OpenSubKey(REG_TRIAL_CATEGORY, true);

				if (rk == null)
					return new DateTime(3000, 1, 1);
			}


			Object valObj = null;

			//Read the running values (or default if none is set yet)
			valObj = rk.GetValue(REGKEY_TRIAL_SEC);

			if (valObj == null)
			{
				SetSecondTrialKey(DateTime.Now);
				valObj = rk.GetValue(REGKEY_TRIAL_SEC);

				if (valObj == null)
					return new DateTime(3000, 1, 1);
			}
			return Convert.ToDateTime(valObj);
		}




		public static string GetApplicationDirectory()
		{
			// Default is the folder of the running executable. This is only used if the settings
			// subkey exists but the value is absent.
			return GetRegistryStringValue(REGKEY_APPLICATION_DIRECTORY, System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath));
		}

		public static string GetSkinsDirectory()
		{
			return GetRegistryStringValue(REGKEY_SKINS_DIRECTORY, IMPLICIT_SKINS_DIRECTORY);
		}

		public static string GetPreferredSkin()
		{
			return GetRegistryStringValue(REGKEY_PREFERRED_SKIN, "");
		}

		public static void SetPreferredSkin(string skinName)
		{
			SetRegistryStringValue(REGKEY_PREFERRED_SKIN, skinName);
		}

		/// <summary>
		/// Reads a culture name and builds a CultureInfo from it. An unknown name, or null when the
		/// settings subkey is missing, makes the constructor throw, and the method falls back to
		/// "en".
		/// </summary>
		public static System.Globalization.CultureInfo GetPreferredCulture()
		{
			String name = GetRegistryStringValue(REGKEY_PREFERRED_CULTURE, IMPLICIT_PREFERRED_CULTURE);
			System.Globalization.CultureInfo retVal = null;
			try {
				retVal = new System.Globalization.CultureInfo(name);
			} catch( Exception ) {
				retVal = new System.Globalization.CultureInfo(IMPLICIT_PREFERRED_CULTURE);
			}
			return retVal;
		}

		public static void SetPreferredCulture(System.Globalization.CultureInfo culture)
		{
			// CultureInfo.ToString returns the culture name, for example "de-DE", which
			// GetPreferredCulture can parse back.
			SetRegistryStringValue(REGKEY_PREFERRED_CULTURE, culture.ToString());
		}

		public static bool IsShowSplashScreen()
		{
			return GetRegistryBoolValue(REGKEY_SHOW_SPLASH_SCREEN, IMPLICIT_SHOW_SPLASH_SCREEN);
		}

		public static void SetShowSplashScreen(bool show)
		{
			SetRegistryBoolValue(REGKEY_SHOW_SPLASH_SCREEN, show);
		}

		/// <summary>
		/// Opens the Run key read-only and reports only whether a string value with the tray entry
		/// name exists, not what path it holds.
		/// </summary>
		public static bool IsTrayLoadOnStartup()
		{
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + REGPATH_RUN_TRAY_ON_STARTUP);
			regPermWrite.Demand();

			RegistryKey rk = Registry.CurrentUser.OpenSubKey(REGPATH_RUN_TRAY_ON_STARTUP);
			// The as-cast turns a non-string value into null, so such an entry counts as absent.
			string val = rk.GetValue(REGKEY_RUN_TRAY_ON_STARTUP) as string;
			rk.Close();
			if (val == null)
				return false;

			return true;
		}

		public static void SetTrayLoadOnStartup(bool load)
		{
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + REGPATH_RUN_TRAY_ON_STARTUP);
			regPermWrite.Demand();

			// Opened writable because this method sets or deletes the value.
			RegistryKey rk = Registry.CurrentUser.OpenSubKey(REGPATH_RUN_TRAY_ON_STARTUP, true);
			if (load)
				rk.SetValue(REGKEY_RUN_TRAY_ON_STARTUP, GetExeName());
			else
			{
				// Checked first because the single-argument DeleteValue throws when the value does
				// not exist.
				if (rk.GetValue(REGKEY_RUN_TRAY_ON_STARTUP) != null)
					rk.DeleteValue(REGKEY_RUN_TRAY_ON_STARTUP);
			}
			rk.Close();
		}

		/// <summary>
		/// Builds the full path of the tray executable in the application directory, for example
		/// "C:\App" or "C:\App\" both give "C:\App\cstray.exe".
		/// </summary>
		private static string GetExeName()
		{
			string path = GetApplicationDirectory();
			System.Text.StringBuilder val = new StringBuilder(path);

			if (!path.EndsWith("\\"))
				val.Append("\\");

			val.Append(EXENAME_RUN_TRAY_ON_STARTUP);

			return val.ToString();
		}

		public static bool IsViewOnActivate()
		{
			return GetRegistryBoolValue(REGKEY_VIEW_ON_DOUBLE_CLICK, IMPLICIT_VIEW_ON_DOUBLE_CLICK);
		}

		public static void SetViewOnActivate(bool value)
		{
			SetRegistryBoolValue(REGKEY_VIEW_ON_DOUBLE_CLICK, value);
		}
		
		public static bool IsOpenAtStart()
		{
			return GetRegistryBoolValue(REGKEY_OPEN_AT_STARTUP, IMPLICIT_OPEN_AT_STARTUP);
		}

		public static void SetOpenAtStart(bool value)
		{
			SetRegistryBoolValue(REGKEY_OPEN_AT_STARTUP, value);
		}

		public static bool IsFullRowSelect()
		{
			return GetRegistryBoolValue(REGKEY_FULL_ROW_SELECT, IMPLICIT_FULL_ROW_SELECT);
		}

		public static void SetFullRowSelect(bool value)
		{
			SetRegistryBoolValue(REGKEY_FULL_ROW_SELECT, value);
		}

		public static bool IsConfirmExit()
		{
			return GetRegistryBoolValue(REGKEY_CONFIRM_ON_EXIT, IMPLICIT_CONFIRM_ON_EXIT);
		}

		public static void SetConfirmExit(bool value)
		{
			SetRegistryBoolValue(REGKEY_CONFIRM_ON_EXIT, value);
		}

		public static bool IsConfirmDelete()
		{
			return GetRegistryBoolValue(REGKEY_CONFIRM_ON_DELETE_FILES, IMPLICIT_CONFIRM_ON_DELETE_FILES);
		}
		
		public static void SetConfirmDelete(bool value)
		{
			SetRegistryBoolValue(REGKEY_CONFIRM_ON_DELETE_FILES, value);
		}

		public static bool IsConfirmClose()
		{
			return GetRegistryBoolValue(REGKEY_CONFIRM_ON_CLOSE_ARCHIVE, IMPLICIT_CONFIRM_ON_CLOSE_ARCHIVE);
		}

		public static void SetConfirmClose(bool value)
		{
			SetRegistryBoolValue(REGKEY_CONFIRM_ON_CLOSE_ARCHIVE, value);
		}

		public static bool IsAlwaysOnTop()
		{
			return GetRegistryBoolValue(REGKEY_ALWAYS_ON_TOP, IMPLICIT_ALWAYS_ON_TOP);
		}

		public static void SetAlwaysOnTop(bool value)
		{
			SetRegistryBoolValue(REGKEY_ALWAYS_ON_TOP, value);
		}

		public static bool IsWizardAndNotClassic()
		{
			return GetRegistryBoolValue(REGKEY_WIZARD_AND_NOT_CLASSIC, IMPLICIT_WIZARD_AND_NOT_CLASSIC);
		}

		public static void SetWizardAndNotClassic(bool value)
		{
			SetRegistryBoolValue(REGKEY_WIZARD_AND_NOT_CLASSIC, value);
		}
		#endregion

		#region Registry Methods

		/// <summary>
		/// An unknown name gives a null lookup, which Convert.ToBoolean turns into false, so the
		/// default is then false.
		/// </summary>
		public static bool GetRegistryBoolValue(string registryKey)
		{
			return GetRegistryBoolValue(registryKey, System.Convert.ToBoolean(Associations[registryKey]));
		}

		/// <summary>
		/// Stores the text "True" or "False", the same format the bool getters parse.
		/// </summary>
		public static void SetRegistryBoolValue(string registryKey, bool value)
		{
			SetRegistryStringValue(registryKey, value.ToString());
		}

		/// <summary>
		/// Resets a setting to its Associations default and writes it through.
		/// </summary>
		public static void SetRegistryBoolDefault(string registryKey)
		{
			SetRegistryBoolValue(registryKey, System.Convert.ToBoolean(Associations[registryKey]));
		}

		/// <summary>
		/// The name must be in Associations; otherwise the null lookup makes ToString throw before
		/// the registry is read.
		/// </summary>
		public static string GetRegistryStringValue(string registryKey)
		{
			return GetRegistryStringValue(registryKey, Associations[registryKey].ToString());
		}

		public static void SetRegistryValue(string registryKey, object value)
		{
			SetRegistryStringValue(registryKey, value.ToString());
		}

		/// <summary>
		/// Opens the settings subkey writable, because a missing value is written back with the
		/// default so later reads find it. The (string) cast expects string data, which is what all
		/// setters here write.
		/// </summary>
		private static string GetRegistryStringValue(string registryKey, string defaultValue)
		{
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + regPath);
			regPermWrite.Demand();

			RegistryKey rk = null;

			//Open the registry key for writing

			rk = Registry.CurrentUser.OpenSubKey(regPath, true);

			// The retry repeats the same OpenSubKey call without creating the key.
			if (rk == null)
			{
				rk = Registry.CurrentUser.OpenSubKey(regPath, true);

				// Returns null, not the default, when the subkey is missing. Bool readers then get
				// false from Convert.ToBoolean, and GetPreferredCulture falls back to "en".
				if (rk == null)
					return null;
			}


			string val = null;

			//Read the running values (or default if none is set yet)

			if (rk == null)
				val = defaultValue;
			else
				val = (string) rk.GetValue(registryKey); 
	
			// Example: the first IsConfirmExit on a key without ConfirmExit writes "True" and
			// returns it.
			if ( val == null)
			{
				rk.SetValue(registryKey, defaultValue);
				val = defaultValue;
			}
			//Close the regkey
			rk.Close();
			return val;
		}

		/// <summary>
		/// Throws FormatException if the stored text is anything other than "True" or "False",
		/// ignoring case and surrounding spaces.
		/// </summary>
		private static bool GetRegistryBoolValue(string registryKey, bool defaultValue)
		{
			return System.Convert.ToBoolean(RegSettings.GetRegistryStringValue(registryKey, defaultValue.ToString()));
		} 

		/// <summary>
		/// The settings subkey must already exist. Unlike the reader, this method has no path that
		/// returns when it is missing.
		/// </summary>
		private static void SetRegistryStringValue(string registryKey, string val)
		{
			RegistryPermission regPermWrite= new RegistryPermission(RegistryPermissionAccess.Write, "HKEY_CURRENT_USER\\" + regPath);
			regPermWrite.Demand();

			RegistryKey rk = Registry.CurrentUser.OpenSubKey(regPath, true);

			if (rk == null)
			{
				rk = Registry.CurrentUser.OpenSubKey(regPath, true);
			}

			rk.SetValue(registryKey, val);

			rk.Close();
		}
		#endregion
	} //End of Class RegSettings
} //End of namespace WorkClock
