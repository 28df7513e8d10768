/*
 * Declares the selected user profile, a type from the common toolbox library.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
    using DorsaTra.Common;

    public interface IUserProfile
    {
        /// <summary>
        /// Gets or sets the selected user
        /// </summary>
        UserProfileTypes UserProfileSelection { get; set; }
    }
}
