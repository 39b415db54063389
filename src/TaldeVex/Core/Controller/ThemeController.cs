/*
 * Supplies the ThemeBundle for a Theme, reading it from StorageController under a key built from
 * the theme name. When the stored bundle is missing or older than the theme's minimum version, it
 * fetches the theme file through DataController. createThemeCommand wraps the result in a
 * ThemeCommand.
 */
using System;

using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Command;

namespace TaldeVex.Core.Controller
{
	public class ThemeController : BaseController
	{
		private const String STORAGE_KEY_THEME_PREFIX = "ThemeController.theme.";

		public ThemeController () : base()
		{
			
		}

		public ThemeBundle GetTheme (Theme theme)
		{
			if (theme == null) {
				CoreLogger.LogError (this, "Theme is null or empty");
				return null;
			}

			// The key is the fixed prefix plus the theme name, so each theme name has exactly one
			// stored bundle.
			String themeKey = STORAGE_KEY_THEME_PREFIX + theme.ThemeName;

			StorageController storageController = ControllerRepository.GetStorageControllerInstance ();

			// try to load theme
			ThemeBundle themeBundle = (ThemeBundle)storageController.GetValue (themeKey);

			bool willDownload = false;
			// check if theme exists already
			if (themeBundle == null) {
				CoreLogger.LogInfo (this, "Theme [" + theme.ThemeName + "] does not exist in storage. Will download...");
				willDownload = true;
			} else if (themeBundle.VersionNo.CompareTo (theme.MinVersion) < 0) {
				CoreLogger.LogInfo (this, "ThemeBundle [" + theme.ThemeName + " v" + themeBundle.VersionNo + " exist in storage, but version is too old (required v" + theme.MinVersion + "). Will download...");
				willDownload = true;
			}

			// A bundle whose VersionNo compares lower than MinVersion is treated like a missing
			// one: the downloaded file is passed to createTheme and the result is stored under the
			// same key.
			if (willDownload) {
				DataController dataController = ControllerRepository.GetDataControllerInstance ();
				themeBundle = createTheme (dataController.DownloadThemeFile (theme.ThemeName));
				// save theme
				storageController.SetValue (themeKey, themeBundle);
			}

			return themeBundle;
			
		}

		

		public ThemeCommand createThemeCommand (Theme theme)
		{
			// A null theme makes GetTheme log and return null, and that null is still wrapped in
			// the command.
			ThemeBundle themeBundle = GetTheme (theme);
			ThemeCommand themeCommand = new ThemeCommand (themeBundle);
			return themeCommand;
		}

		private ThemeBundle createTheme (Byte[] themeFile)
		{
			throw new ThemeException ("Not implemented");
		}

		#region BaseController methods
		public override void  Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing");
		}
		#endregion
	}
}
