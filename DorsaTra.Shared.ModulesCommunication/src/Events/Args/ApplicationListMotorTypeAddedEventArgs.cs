/*
 * Pairs a motor type with a Prism IRegionManager from the publisher, plus an optional item
 * template key for the list entry. All three properties stay settable after construction.
 */
using Prism.Regions;
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    /// <summary>
    ///     Event args class to store information about new motor type added to application that is used
    ///     to view in application list
    /// </summary>
    public class ApplicationListMotorTypeAddedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ApplicationListMotorTypeAddedEventArgs()
        {
        }

        public ApplicationListMotorTypeAddedEventArgs(MotorType motorType, IRegionManager regionManager)
        {
            MotorType = motorType;
            RegionManager = regionManager;
        }
        #endregion

        #region Properties
        public MotorType MotorType { get; set; }
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// Neither constructor sets this key, so it is null unless the publisher assigns it.
        /// </summary>
        public string ItemTemplateKey { get; set; }
        #endregion
    }
}
