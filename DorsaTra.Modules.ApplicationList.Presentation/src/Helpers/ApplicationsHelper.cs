/*
 * Asks the motor module of an application's motor type whether a program or an application may be
 * shown: publishes MotorProgramLoadingEvent / MotorApplicationLoadingEvent, whose handlers (the
 * motor modules' HandleOnMotorProgramLoading / HandleOnMotorApplicationLoading, which use the
 * motor program service's ProgramIsValid / ApplicationIsValid) set Cancel to refuse it. Nothing
 * refuses it when no module handles that motor type.
 */
using DorsaTra.Common;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;

namespace DorsaTra.Modules.ApplicationList.Presentation.Helpers
{
    public static class ApplicationsHelper
    {
        public static bool ProgramIsValid(ICommunicationService communicationService, int motorTypeId, string applicationFilePath, string programName)
        {
            var args = new MotorProgramLoadingEventArgs(motorTypeId, applicationFilePath, programName);
            communicationService.PublishEvent<MotorProgramLoadingEvent, MotorProgramLoadingEventArgs>(args);
            return !args.Cancel;
        }

        public static bool ApplicationIsValid(ICommunicationService communicationService, int motorTypeId, MotorApplicationInformation application)
        {
            var args = new MotorApplicationLoadingEventArgs(motorTypeId, application);
            communicationService.PublishEvent<MotorApplicationLoadingEvent, MotorApplicationLoadingEventArgs>(args);
            return !args.Cancel;
        }
    }
}
