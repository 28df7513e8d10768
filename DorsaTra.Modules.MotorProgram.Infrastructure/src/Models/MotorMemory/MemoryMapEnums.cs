/*
 * Enumerations of the motor memory maps and program models (operating, regulation and output
 * modes, slew rates, tap states, units, PWM demand points, constant letters). Only names are
 * fixed: the memory maps translate raw bytes to and from these values by switch statements,
 * and the metadata files give the numeric ids the configuration lists use.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Speed-change (slew) rate setting of a tap, held as a 4-bit value in motor memory (S0..S15).
    /// </summary>
    public enum SlewRate
    {
        S0 = 0,
        S1 = 1,
        S2 = 2,
        S3 = 3,
        S4 = 4,
        S5 = 5,
        S6 = 6,
        S7 = 7,
        S8 = 8,
        S9 = 9,
        S10 = 10,
        S11 = 11,
        S12 = 12,
        S13 = 13,
        S14 = 14,
        S15 = 15,
        SlewRate0Seconds = S0,
        ImmediateMode = S0,
        Time1 = S1,
        Time2 = S2,
        Time3 = S3,
        Time4 = S4,
        Time5 = S5,
        Time6 = S6,
        Time7 = S7,
        Time8 = S8,
        Time9 = S9,
        Time10 = S10,
        Time11 = S11,
        Time12 = S12,
        Time13 = S13,
        Time14 = S14,
        Time15 = S15,
    }

    /// <summary>
    /// Named PWM demand points of a PWM-driven motor program.
    /// </summary>
    public enum PWMDemandLevel
    {
        Min,
        Max,
        Full,
        Off,
        Maximum,
        Minimum,
        Demand1,
        Demand2,
        MinVSPDDemand,
        MaxVSPDDemand,
        // EnduraPro's names for the variable-speed minimum and maximum demand (_nvVspdMin/_nvVspdMax).
        MinDemand = Min,
        MaxDemand = Max,
    }

    /// <summary>
    /// Setting of the motor's output (AUX/tach) line.
    /// </summary>
    public enum OutputMode
    {
        OutputOff,
        OutputOn,
        T4Out_T5_12v,
        OutputBlinkSpecial,
        OutputBlink,
        OutputTach,
        OutputLimitUnderSpeed,
        OutputLimitOverUnderSpeed,
        OutputLimitOverSpeed,
        HighDutyCycle,
        Tach,
        FOD,
        RealPower,
        ManualAdjustment,
        VariableSpeedPWM,
        OutputDisabled,
        Colling,
        Heating,
        Directional,
        Enabled,
        Disabled,
        Undefined,
        Post,
        During,
        AUX_ON_FAULT,
        AUX_ON_BLINKS,
        AUX_OFF,
        AUX_ON_BLINKS_INVERTED,
        Output_5V,
        Output_24V,
        Output_ON,
        Output_OFF,
        Output_Tach,
    }

    /// <summary>
    /// Letter naming an airflow (CCFM/CCFM2) or motor constant.
    /// </summary>
    public enum ConstantLetter
    {
        LetterA1,
        LetterA2,
        LetterA3,
        LetterA4,
        A0,
        // The EON+/EonC models name the 5.0 airflow constants A1..A4 (UserMemory5P0 switches on LetterA1..LetterA4).
        A1 = LetterA1,
        A2 = LetterA2,
        A3 = LetterA3,
        A4 = LetterA4,
        A5 = A0 + 5,
        A6,
        A,
        B,
        C,
        D,
        G,
        M,
        Gamma,
        E,
        F,
        K0,
        K1,
        K2,
        K3,
        K4,
        K5,
        K6,
    }

    /// <summary>
    /// Units in which a demand or a measured value is shown.
    /// </summary>
    public enum UnitsType
    {
        Percent,
        English,
        Metric,
        CF_M,
        Percentage,
        OutputTorque,
        Speed,
        CFM,
        PCT,
        Lbft,
        Nm,
        M3H,
        PWM,
        PercentOfFullTorque,
        UnSigned,
        SignedPercent,
        RPM,
        NumericUnits,
        FractionalDemand,
        Newtons,
        CCFM,
        Cfm,
        Rpm,
        Demand,
        Airflow,
        mn,
        FtLbs,
        InComp,
        ENGLISH_UNITS,
        SCALE,
        METRIC_UNITS,
    }

    /// <summary>
    /// What the motor regulates: speed, torque or airflow. The editors read a regulation mode's
    /// metadata id as torque 0, airflow (Cfm) 1 and speed 2, and cast it to this enum.
    /// </summary>
    public enum RegulationMode
    {
        Torque,
        Cfm,
        Speed,
        ConstantCfm,
        ConstantSpeed,
        BroadBand,
        PWM,
        Fixed,
        TORQUE,
        AIRFLOW,
        RPM,
        CFM,
        Airflow,
        VariableSpeed,
        ConstantAirflow,
        VariableTorque,
        OpenLoop,
        ClosedLoop,
        MCAD,
        OnBoardPID,
        speed,
        airflow,
        SmartSpeed,
        Power,
        Vacuum,
        Flow,
        RockwellMode,
        SpeedControlMode,
        FLOW_MODE,
        SPEED_MODE,
        TORQUE_MODE,
        ConstantTorque,
        MaxSpeed,
        MaxFlow,
    }

    /// <summary>
    /// How the motor takes its demand (taps, PWM, serial, auto-switch...).
    /// </summary>
    public enum OperatingMode
    {
        PWM,
        TStat,
        Serial,
        Norun,
        Autoswitch,
        PWM_0_10V,
        PWM_4_20mA,
        Autoswitch_Pwm_DSI,
        PWM_5P0,
        AutomaticSwitchingLowQPwmMode,
        PwmModeOnly,
        SelfTestOnly,
        AutomaticSwitchingSerialInputMode,
        AutomaticSwitchingIndependentMode,
        IndependentModeOnly,
        AutomaticSwitchingLowPwmIndependentMode,
        AutomaticSwitchingIndepSerialInputMode,
        DiscreteSpeeds,
        VariableSpeed,
        DSI,
        D_Start,
        Discrete_Speeds,
        Variable_Speed,
        Null,
        OutputPowerAutomatic,
        VariableSpeedOutputDisable,
        SwitchClosed,
        VariableSpeedEnable,
        VariableAutoSwitch,
        NoRun,
        Diagnostic,
        ConstantTorque,
        UIMode,
        DivergentRunOnCommand,
        Divergent0_10V,
        SpeedSensingTorque,
        Pwm,
        AutoswitchPwmDsi,
        Discrete,
        Input0_10V,
        SerialInput,
        AutoCCW,
        Undefined,
        Electronic,
        MotorOff,
        ELMHold,
        MixedMode,
        AutoswitchPWMDSI,
        DiscreteSpeed,
        FaultClear,
        Multispeed,
        Speed,
        VariableDrive,
        EnduraAuto,
        Endura,
        Analogue,
        Torque,
        PULL_CONTROL,
        SCHEDULED,
        Auto_Switch,
        Pwm0_10V,
        none,
        Run_No_Ramping,
        Regulation,
        Off,
        USER,
    }

    /// <summary>
    /// Heating/cooling zone of a K multiplier.
    /// </summary>
    public enum MultiplierKZone
    {
        Heat,
        Heat_Pump,
        Cool,
        Emergency,
        CZn,
        HZn,
        HPZn,
        EZn,
    }

    /// <summary>
    /// State of an input tap.
    /// </summary>
    public enum TapState
    {
        Active,
        Output,
        Inactive,
        STATE_ACTIVE,
        ActiveButDisablesOtherFunction,
        Disable,
        NotActive,
        Voltage10Tap,
        Voltage24Tap,
        Off,
        Unused,
        Empty,
        DC,
    }

    /// <summary>
    /// PWM input frequency range.
    /// </summary>
    public enum PWMFrequencyRange
    {
        High,
        Low,
        LowFrequency,
        HighFrequency,
        low,
        high,
        Low_100_300_Hz,
        High_1_3_kHz,
        PwmLow,
        PwmHigh,
        PWM_RANGE_100_1000 = Low,
        PWM_RANGE_640_2500 = High,
    }

    /// <summary>
    /// Single-bit masks of a memory flag byte.
    /// </summary>
    public enum Bits
    {
        Bit0 = 0x01,
        Bit1 = 0x02,
        Bit2 = 0x04,
        Bit3 = 0x08,
    }
}
