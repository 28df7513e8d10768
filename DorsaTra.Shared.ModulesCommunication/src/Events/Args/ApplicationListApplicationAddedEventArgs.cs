/*
 * Pairs the added application's information with a Prism IRegionManager supplied by the publisher,
 * so subscribers receive region access together with the data. Both properties stay settable after
 * construction.
 */
using Prism.Regions;
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    /// <summary>
    ///     Event args class to store information for adding new application to application list tree view
    /// </summary>
    public class ApplicationListApplicationAddedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ApplicationListApplicationAddedEventArgs()
        {
        }

        public ApplicationListApplicationAddedEventArgs(MotorApplicationInformation applicationInformation,
            IRegionManager regionManager)
        {
            ApplicationInformation = applicationInformation;
            RegionManager = regionManager;
        }
        #endregion

        #region Properties
        public MotorApplicationInformation ApplicationInformation { get; set; }
        /// <summary>
        /// Whatever region manager instance the publisher passes is the one every subscriber sees;
        /// the parameterless constructor leaves it null.
        /// </summary>
        public IRegionManager RegionManager { get; set; }
        #endregion
    }
}
