/*
 * Names the commands a development unit test can send and pairs one of them with a post-processing
 * delay, so descriptors can return lists of required command entries.
 */
namespace DorsaTra.Shared.DevelopmentUnitDescriptor
{
    public enum PDIMCommands
    {
        SET_FREQ_AND_DUTY_CYCLE = 0,
        SET_FREQUENCY_AND_AMPLITUDE = 1,
        SET_OPTO_GROUPS = 2,
        /// <summary>
        /// Members after the explicit values keep counting up, so this one is 3 and
        /// PDIM_SET_POLARITY_AND_AMPLITUDE is 15.
        /// </summary>
        SET_24V_ON,
        SET_24V_OFF,
        SET_MAX_VOLTS,
        SET_AUTO_PWM,
        READ_RPM,
        READ_CURRENT_INPUTS,
        READ_CURRENT_INPUTS_AND_RPM,
        START_PERIODIC_RPM_READ,
        START_PERIODIC_CURRENT_INPUTS_READ,
        START_PERIODIC_CURRENT_INPUTS_AND_RPM_READ,
        STOP_DEV_UNIT_TEST,
        RESET_SERIAL_BOX,
        PDIM_SET_POLARITY_AND_AMPLITUDE,

        // Names the serial box's dev-unit message processor (110) and CommManager use for the same commands.
        SetFreqDutyCycle = SET_FREQ_AND_DUTY_CYCLE,
        SetFreqAmplitude = SET_FREQUENCY_AND_AMPLITUDE,
        SetOptoGroups = SET_OPTO_GROUPS,
        Power24VOn = SET_24V_ON,
        Power24VOff = SET_24V_OFF,
        SetUnifiedDACValue = SET_MAX_VOLTS,
        SetAutoPWM = SET_AUTO_PWM,
        ReadRpm = READ_RPM,
        ReadCurrentInputs = READ_CURRENT_INPUTS,
        RpmCfmRead = START_PERIODIC_RPM_READ,
        ReadSpeedAndCFMFeedback = START_PERIODIC_RPM_READ,
        ReadSpeedFeedback = START_PERIODIC_RPM_READ,
        ReadVariableSpeedFeedback = START_PERIODIC_RPM_READ,
        CurrentInputsRead = START_PERIODIC_CURRENT_INPUTS_READ,
        StopThread = STOP_DEV_UNIT_TEST,
        ResetDevUnit = RESET_SERIAL_BOX,
        ConfigureTachs = PDIM_SET_POLARITY_AND_AMPLITUDE,

        // Set-up steps the EON+ (129) and EonC (048) descriptors list; the dev-unit message
        // processor (110) has no case for them and logs each as an unknown command.
        PDIMPWMOutputMode = 16,
        PDIMTachOutputMode,
        PDIMCurrentLimitMode,
        PDIMClockForwardMode,
        PDIMClockReverseMode,
        PDIMDisabledMode,
        DisableTransmission,
        SetPWMMode,
        StartDutyCycleSampling,
        StartMainLoop,
        SetDutyCycle,
        SetDiscreteMode,
        SetSpeed,
        // Set-up steps the 142RR descriptor (107) lists; likewise logged as unknown by the processor (110).
        PrepareModeForProgramming, DiscreteSpeedsTestStart, VariableSpeedStart, SpeedTapsChanged, InputLinesChanged, InputLinesMaskChanged, DutyCycleChanged,
    }

    public class PDIMCommandEntry
    {
        public PDIMCommandEntry(PDIMCommands cmdId, int postProcessingDelay)
        {
            CmdId = cmdId;
            // The delay is stored as given with no range check, so zero or negative values are
            // kept.
            PostProcessingDelay = postProcessingDelay;
        }

        public PDIMCommands CmdId { get; set; }

        public int PostProcessingDelay { get; set; }
    }
}
