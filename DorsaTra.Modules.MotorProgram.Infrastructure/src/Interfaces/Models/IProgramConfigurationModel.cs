/*
 * Describes one program: its identity, publication status, edit history, labels, overrides and the
 * UserMemory it carries, plus Initialize and Validate.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using System;
using System.Collections.Generic;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models
{
    public interface IProgramConfigurationModel
    {
        void Initialize();
        bool Validate();
        String Id { get; set; }

        string Name { get; set; }

        /// <summary>
        /// Status exists both as this string and as the enum below, so anyone reading either form
        /// depends on the implementation keeping the two in step.
        /// </summary>
        string PublicationStatusString { get; set; }
        MotorProgramPublicationStatus PublicationStatus {get;set;}
        string EditedBy { get; set; }
        DateTime LastEdited { get; set; }
        string Notes { get; set; }
        string FactoryLabel { get; set; }
        string DistributorLabel { get; set; }
        List<ProgramConfigurationOverrideModel> Overrides { get; set; }
        UserMemory UserMemory { get; set; }
        Guid Guid { get; set; }
        void ResetUserMemoryGuid();
    }
}
