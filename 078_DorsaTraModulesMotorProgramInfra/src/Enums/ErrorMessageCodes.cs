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
        // Names the EonC program service (048) uses.
        Err_Msg_Code_50_Could_Not_Read_Data_From_Motor = UnableToReadDataFromMotor,
        Err_Msg_Code_80_Could_No_Write_Data_To_Motor = UnableToWriteDataToMotor,
        Err_Msg_Code_200_Could_Not_Verify_The_Data_Written_To_The_Motor = UnableToValidateDataWritten,
        Err_Msg_Code_240_Unexpected_Motor_Product_Type_Detected = MotorProductTypeMismatch,
        Err_Msg_Code_430_One_Or_More_Overrides_In_The_Program_File_Cannot_Be_Supported = SpecificOverrideNotAllowed,
        Err_Msg_Code_480_No_Nfc_Device_Detected = UnableToDetectConnectedNfcDevice,
        MELVAVEL_PROGRAM_IS_FOR_A_DIFFERENT_CUSTOMER_THAN_THE_MOTOR_BEING_PROGRAMMED = CustomerMismatch,
        EonC_DiscreteMotorNotAllowed = ControlModeNotUsable,
        EonC_MotorDoesNotSupportBraking = FeatureSet3Mismatch,
    }
}
