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

        // Names the serial box's dev-unit message processor and CommManager use for the same commands.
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

        // The same box steps under the names the EON+, EonC and 142RR descriptors
        // give them; each family lists them in one order: box reset (also the whole stop), tach
        // polarity and drive volts, opto groups, 24V on, duty cycle, signal frequency, input lines.
        PDIMPWMOutputMode = RESET_SERIAL_BOX,
        PDIMTachOutputMode = PDIM_SET_POLARITY_AND_AMPLITUDE,
        PDIMCurrentLimitMode = SET_OPTO_GROUPS,
        PDIMClockForwardMode = SET_24V_ON,
        PDIMClockReverseMode = SET_AUTO_PWM,
        PDIMDisabledMode = SET_FREQUENCY_AND_AMPLITUDE,
        DisableTransmission = RESET_SERIAL_BOX,
        SetPWMMode = PDIM_SET_POLARITY_AND_AMPLITUDE,
        StartDutyCycleSampling = SET_OPTO_GROUPS,
        StartMainLoop = SET_24V_ON,
        SetDutyCycle = SET_AUTO_PWM,
        SetDiscreteMode = SET_FREQUENCY_AND_AMPLITUDE,
        SetSpeed = SET_FREQ_AND_DUTY_CYCLE,
        PrepareModeForProgramming = RESET_SERIAL_BOX,
        VariableSpeedStart = PDIM_SET_POLARITY_AND_AMPLITUDE,
        InputLinesMaskChanged = SET_OPTO_GROUPS,
        SpeedTapsChanged = SET_24V_ON,
        DutyCycleChanged = SET_AUTO_PWM,
        DiscreteSpeedsTestStart = SET_FREQUENCY_AND_AMPLITUDE,
        InputLinesChanged = SET_FREQ_AND_DUTY_CYCLE,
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
