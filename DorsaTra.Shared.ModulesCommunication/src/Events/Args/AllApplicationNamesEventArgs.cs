/*
 * Carries a list of application names between modules; the list stays null until a publisher
 * assigns it.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class AllApplicationNamesEventArgs : CommunicationEventArgsBase
    {
        #region Properties        
        public List<string> ApplicationNames { get; set; }
        #endregion
    }
}
