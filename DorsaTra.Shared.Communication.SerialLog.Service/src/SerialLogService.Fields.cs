/*
 * The services SerialLogService's constructor keeps and the contract it serves
 * (ISerialLogService, resolved by the serial box helpers through the service locator).
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;

namespace DorsaTra.Shared.Communication.SerialLog
{
    public partial class SerialLogService : ISerialLogService
    {
        private readonly ICommunicationService _communicationService;

        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
    }
}
