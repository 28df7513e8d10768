/*
 * Carries the user profile type now in effect; the parameterless constructor leaves it at the
 * default value of UserProfileTypes.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class UserProfileChangedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public UserProfileChangedEventArgs()
        {
        }

        public UserProfileChangedEventArgs(UserProfileTypes userProfileType)
        {
            UserProfileType = userProfileType;
        }
        #endregion

        #region Properties
        public UserProfileTypes UserProfileType { get; set; }
        #endregion
    }
}
