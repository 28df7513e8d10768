/*
 * Records serial log entries: each entry is added to the inherited cache only while no cache
 * consumer is attached, and is then always published as a SerialLogEvent through the communication
 * service. The convenience overload stamps the entry with local time and forwards it to the main
 * overload, so both paths keep the same cache-then-publish order.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Models;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using System;

namespace DorsaTra.Shared.Communication.SerialLog
{
    public partial class SerialLogService : CacheableService<SerialLogEntity>
    {
        public SerialLogService(ICommunicationService communicationService,
                                IApplicationSettingsServiceBase applicationSettingsService)
        {
            _communicationService = communicationService;

            _applicationSettingsService = applicationSettingsService;

            // The cache length is read once, here at construction, from the serial logger
            // settings.
            CacheLength = _applicationSettingsService.SerialLogger.CacheLength;
        }

        public void Log(SerialLogEntity serialLog)
        {
            // While a cache consumer is plugged, the entry is not cached and is only published.
            if (!IsCacheConsumerPlugged)
            {
                AddToCache(serialLog);
            }

            _communicationService.PublishEvent<SerialLogEvent, SerialLogEventArgs>
                (
                    new SerialLogEventArgs
                    {
                        SerialLogEntity = serialLog
                    }
                );
        }

        public void Log(SerialLogType logType,
                        string message,
                        SerialLogCommandType? commandType = null)
        {
            // DateTime.Now stamps local time, not UTC.
            Log(new SerialLogEntity
            {
                DateTime = DateTime.Now,
                Message = message,
                SerialLogCommandType = commandType,
                SerialLogType = logType
            });
        }
    }
}
