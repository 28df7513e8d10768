/*
 * Exposes the chosen user profile type. It is kept in Settings.Default as an integer and cast to
 * and from UserProfileTypes on each access. The cast does no range check, and the setter does not
 * save.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using DorsaTra.Common;
    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    public class UserProfile : IUserProfile
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the user profile selection.
        /// </summary>
        public UserProfileTypes UserProfileSelection
        {
            get
            {
                return (UserProfileTypes)Settings.Default.UserProfileSelection;
            }
            set
            {
                Settings.Default.UserProfileSelection = (int)value;
            }
        }
        #endregion
    }
}
