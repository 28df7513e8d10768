/*
 * Holds the parts of a saved motor program: its motor type, application record and program
 * configuration. The last two are typed by interface, so any implementation can be assigned.
 * MotorProgramModel's constructor sets those two but not MotorType.
 */
using DorsaTra.Common;
using DorsaTra.Shared.MVVM.Models;
using DorsaTra.Utilities.IntegrityVerification;
using System.Xml.Serialization;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    /// <summary>
    /// Base class for <see cref="MotorProgramModel" />.
    /// </summary>
    public abstract class MotorProgramModelBase : ModelBase, IMotorProgramModel
    {
        protected MotorProgramModelBase() { }

        #region Properties

        public MotorType MotorType { get; set; }

        public IApplicationDataModel Application { get; set; }

        public IProgramConfigurationModel ProgramConfiguration { get; set; }

        #endregion
    }
}
