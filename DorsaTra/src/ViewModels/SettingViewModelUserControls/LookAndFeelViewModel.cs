/*
 * Backs the look-and-feel page: a custom logo, a splash screen image and the preferred theme.
 * Images are carried as strings, and a file picked in the dialog arrives as the text from
 * ImageHelper.ImageSourceToBase64String. Each image property pairs with a *Path property that
 * stays empty while the image is cleared. An empty path makes the getter fall back to a bundled
 * placeholder in the application folder, and assigning that placeholder's text maps back to an
 * empty path. Themes are shown by their enum descriptions and converted to and from the Themes
 * enum, with a ThemeIsDirty flag kept separately from IsDirty.
 */
using System;
using System.Collections.Generic;

using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

using DorsaTra.Common.Helpers;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ApplicationSettings.Enums;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Resources.Interfaces;
using DorsaTra.Shared.UIControls.Helpers;

using Microsoft.Practices.ServiceLocation;

using Prism.Commands;

namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    public class LookAndFeelViewModel : ViewModelBase
    {
        #region Fields

        private readonly IInteractivityService _interactivityService;
        private readonly IResourceProvider _resourceProvider;

        /// <summary>
        /// Placeholder images, found relative to AppDomain.CurrentDomain.BaseDirectory. Their
        /// converted text is what the image setters compare against to detect a cleared image.
        /// </summary>
        private const string EmptyIcon = @"Images\\EmptyIcon.PNG";
        private const string EmptyLogo = @"Images\\EmptyLogo.PNG";
        private string logoImage;
        private string splashScreenImage;
        /// <summary>
        /// Receives the enum name of the chosen theme from SelectedPreferredTheme, not its
        /// description.
        /// </summary>
        private string preferredTheme;

        private const string RRLogo = @"Images\\masterLogo.PNG";
        private const string DefaultSplash = @"Images\\defaultSplash.OLD.PNG";

        #endregion Fields

        #region Commands

        public DelegateCommand<string> OpenFileDialogCommand { get; set; }

        public DelegateCommand<string> ClearLogoCommand { get; set; }

        public DelegateCommand<string> RestoreLogoCommand { get; set; }

        #endregion Commands

        #region Properties

        public List<string> Themes { get; set; }

        public Themes PreferredTheme { get; set; }

        public bool ThemeIsDirty { get; private set; }

        /// <summary>
        /// The theme description returned by the resource provider when the page was created.
        /// </summary>
        private string InitialPreferredTheme { get; set; }

        public string LogoImage
        {
            get
            {
                // Each read overwrites the backing field from LogoImagePath, so the stored path
                // wins over anything assigned to the field earlier.
                if (!string.IsNullOrEmpty(this.LogoImagePath))
                {
                    this.logoImage = this.LogoImagePath;
                    return this.logoImage;
                }

                // While no logo is set, every read converts the placeholder file again.
                return ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + EmptyLogo);
            }

            set
            {
                // Assigning the placeholder's text stores an empty LogoImagePath, so a cleared
                // logo is kept as empty rather than as placeholder data. Any other value,
                // including a default from RestoreLogo, is stored as given. IsDirty is raised on
                // every assignment.
                LogoImagePath = ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + EmptyLogo) == value ? string.Empty : value;
                this.SetProperty(ref this.logoImage, value);

                IsDirty = true;
            }
        }

        public string SplashScreenImage
        {
            get
            {
                if (!string.IsNullOrEmpty(this.SplashScreenImagePath))
                {
                    this.splashScreenImage = this.SplashScreenImagePath;
                    return this.splashScreenImage;
                }

                return ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + EmptyIcon);
            }

            set
            {
                // Applies the same mapping as LogoImage, using the EmptyIcon placeholder.
                SplashScreenImagePath = ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + EmptyIcon) == value ? string.Empty : value;
                this.SetProperty(ref this.splashScreenImage, value);

                IsDirty = true;
            }
        }

        #endregion Properties

        #region  Constructor

        public LookAndFeelViewModel()
            : this(ServiceLocator.Current.GetInstance<IInteractivityService>(), ServiceLocator.Current.GetInstance<IResourceProvider>())
        {
        }

        public LookAndFeelViewModel(IInteractivityService interactivityService, IResourceProvider resourceService)
        {
            if (interactivityService == null)
            {
                throw new ArgumentNullException("interactivityService");
            }

            this._interactivityService = interactivityService;

            if (resourceService == null)
            {
                throw new ArgumentNullException("resourceService");
            }

            this._resourceProvider = resourceService;

            this.OpenFileDialogCommand = new DelegateCommand<string>(this.OpenFileDialog);
            this.ClearLogoCommand = new DelegateCommand<string>(this.ClearLogo);
            this.RestoreLogoCommand = new DelegateCommand<string>(this.RestoreLogo);

            this.Themes = EnumUtils<Themes>.GetAllEnumDescriptionList();
            // The chained assignment runs the SelectedPreferredTheme setter, which marks the theme
            // dirty. It also stores the same description in InitialPreferredTheme.
            this.InitialPreferredTheme = this.SelectedPreferredTheme = this._resourceProvider.GetCurrentTheme();

            // These resets must follow the theme assignment above; otherwise a freshly opened page
            // would report unsaved changes.
            IsDirty = false;
            ThemeIsDirty = false;
        }

        #endregion

        #region Properties

        public string LogoImagePath { get; set; }

        public string SplashScreenImagePath { get; set; }

        public string SelectedPreferredTheme
        {
            get
            {
                return EnumUtils<Themes>.GetDescription(this.PreferredTheme);
            }

            // Converts the description back to the enum. Every assignment marks ThemeIsDirty, even
            // reselecting the current theme.
            set
            {
                this.PreferredTheme = EnumUtils<Themes>.FromDescription(value);
                this.SetProperty(ref this.preferredTheme, this.PreferredTheme.ToString());

                this.ThemeIsDirty = true;
            }
        }

        #endregion

        #region Methods

        public void OpenFileDialog(string controlName)
        {
            string[] result;

            // Any exception from the dialog or the image conversion is caught and dropped. A file
            // that cannot be read therefore leaves the current image in place.
            try
            {
                // The filter limits choices to .jpg, .jpeg and .png files. A false result leaves
                // both images unchanged, and only the first returned file is read.
                if (!this._interactivityService.OpenFileDialog(out result, false, null, null, null, "Files|*.jpg;*.jpeg;*.png;", null))
                {
                    return;
                }
                // "BackgroundImage" edits the splash screen image and "LogoImage" edits the logo.
                // Any other name does nothing, and ClearLogo and RestoreLogo use the same names.
                switch (controlName)
                {
                    case "BackgroundImage":
                        this.SplashScreenImage = ImageHelper.ImageSourceToBase64String(result[0]);
                        break;
                    case "LogoImage":
                        this.LogoImage = ImageHelper.ImageSourceToBase64String(result[0]);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        private void ClearLogo(string Image)
        {
            switch (Image)
            {
                case "BackgroundImage":
                    // Assigns the placeholder text, which the setter turns into an empty path.
                    this.SplashScreenImage = ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + EmptyIcon);
                    break;
                case "LogoImage":
                    this.LogoImage = ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + EmptyLogo);
                    break;
            }
        }

        private void RestoreLogo(string Image)
        {
            // The settings service is fetched from the locator on every call. Its defaults pass
            // through the image setters, so they land in the *Path properties and mark the page
            // dirty.
            var lookAndFeel = ServiceLocator.Current.GetInstance<IApplicationSettingsService>().LookAndFeel;

            switch (Image)
            {
                case "BackgroundImage":
                    this.SplashScreenImage = lookAndFeel.DefaultSplashScreenImagePath;
                    break;
                case "LogoImage":
                    this.LogoImage = lookAndFeel.DefaultLogoImagePath;
                    break;
            }
        }

        #endregion
    }
}
