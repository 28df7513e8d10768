using DorsaTra.Shared.ModulesCommunication;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Enums
{
    public enum ErrorMessageCodes
    {
        CommunicationsError_UnableToGetConnectedMotorToEnterTestMode = 10,
        UnableToReadDataFromMotor = 50,
        ConnectionWarning_UnableToCommunicateWithProgrammingInterfaceModule = 60,
        UnableToWriteDataToMotor = 80,
        CommunicationsError_UnableToCommunicateWithProgrammingInterfaceModule = 140,
        UnableToGetProgrammingInterfaceModuleToEnterPassthroughMode = 150,
        UnableToValidateDataWritten = 200,
        AnAttemptToWriteToTheMotorHasFailed = 210,
        MotorProductTypeMismatch = 240,
        FeatureSet1Mismatch = 280,
        FeatureSet3Mismatch = 281,
        CustomerMismatch = 300,
        FeatureLicensingMismatch = 410,
        SpecificOverrideNotAllowed = 430,
        OverridesNotSupported = 431,
        CrossProgrammingConversionFailure = 432,
        UnableToDetectConnectedNfcDevice = 480,
        // Names the motor program service uses.
        ReadMotorFailed = UnableToReadDataFromMotor,
        WriteToMotorFailed = AnAttemptToWriteToTheMotorHasFailed,
        ProgrammedHPMismatchesMotorHp = MotorProductTypeMismatch,
        MSG_140 = CommunicationsError_UnableToCommunicateWithProgrammingInterfaceModule,
        MSG_150 = UnableToGetProgrammingInterfaceModuleToEnterPassthroughMode,
        VoltageMismatch = 250,
        ProgToolAndToolRevCompatibilityProblem = 260,
        MotorAlreadyProgrammedByPt = 270,
        ControlModeNotUsable = 290,
    }
}
