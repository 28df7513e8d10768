/*
 * Audit data request and result, extending the audit base with a program id, result strings and a
 * success flag; AuditResults starts null and ProgramId starts as Guid.Empty.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    using System;
    using System.Collections.Generic;

    public class FactoryProgrammerGetAuditDataEventsArgs : FactoryProgrammerAuditBaseEventArgs
    {
        #region Cosntructors

        public FactoryProgrammerGetAuditDataEventsArgs()
        {
        }

        #endregion

        #region Public Properties

        public List<string> AuditResults { get; set; }

        public Guid ProgramId { get; set; }

        public bool Success { get; set; }

        #endregion
    }
}
