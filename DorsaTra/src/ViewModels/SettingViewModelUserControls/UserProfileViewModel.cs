/*
 * Holds the user profile choice from the UserProfileTypes enum and reports unsaved changes by
 * comparing the current selection with a saved starting value. SetDefaults copies the current
 * selection into that starting value. It must run after the loaded profile is assigned; otherwise
 * IsDirty compares against the enum's default value.
 */
using System.Collections.Generic;

using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    public class UserProfileViewModel : ViewModelBase
    {
        #region Fields

        private UserProfileTypes _userProfileSelection;

        #endregion Fields

        #region Properties

        public bool IsDirty
        {
            get
            {
                // True whenever the selection differs from InitialUserProfileSelection. The value
                // is computed on each read and raises no change notification.
                return !(this.UserProfileSelection == this.InitialUserProfileSelection);
            }
        }

        public UserProfileTypes InitialUserProfileSelection { get; set; }

        public List<UserProfileTypes> UserProfileTypes { get; set; }

        public UserProfileTypes UserProfileSelection
        {
            get
            {
                return this._userProfileSelection;
            }

            set
            {
                this.SetProperty(ref this._userProfileSelection, value);
            }
        }

        #endregion Properties

        #region Constructor

        public UserProfileViewModel()
        {
            this.UserProfileTypes = EnumUtils<UserProfileTypes>.GetAllEnumValueList();
        }

        #endregion Constructor

        #region Methods

        public void SetDefaults()
        {
            this.InitialUserProfileSelection = this.UserProfileSelection;
        }

        #endregion Methods
    }
}
