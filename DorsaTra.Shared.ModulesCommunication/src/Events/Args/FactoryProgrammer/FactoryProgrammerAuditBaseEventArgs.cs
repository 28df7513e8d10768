/*
 * Shared fields for audit payloads: the connected motor's product type and the application names;
 * ApplicationNames starts null, since no constructor creates the list.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    using System.Collections.Generic;
    using Common;

    public class FactoryProgrammerAuditBaseEventArgs : CommunicationEventArgsBase
    {
        public ProductTypes ConnectedMotoryProductType { get; set; }

        public List<string> ApplicationNames { get; set; }

        public FactoryProgrammerAuditBaseEventArgs()
        {
        }
    }
}
