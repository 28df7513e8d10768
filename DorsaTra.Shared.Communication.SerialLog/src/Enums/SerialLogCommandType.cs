using System.ComponentModel;

namespace DorsaTra.Shared.Communication.SerialLog.Enums
{
    /// <summary>
    /// The serial log command type
    /// </summary>
    public enum SerialLogCommandType
    {
        /// <summary>
        /// The command is unknown
        /// </summary>
        [Description("Unknown Command")]
        Unknown = 0,
        /// <summary>
        /// Command A
        /// </summary>
        [Description("Command A")]
        A = 1,
        /// <summary>
        /// Command B
        /// </summary>
        [Description("Command B")]
        B = 2,
        /// <summary>
        /// Command c
        /// </summary>
        [Description("Command c")]
        c = 3,
        /// <summary>
        /// Command e
        /// </summary>
        [Description("Command e")]
        e = 4,
        /// <summary>
        /// Command f
        /// </summary>
        [Description("Command f")]
        f = 5,
        /// <summary>
        /// Command i
        /// </summary>
        [Description("Command i")]
        i = 6,
        /// <summary>
        /// Command C
        /// </summary>
        [Description("Command C")]
        C = 7,
        /// <summary>
        /// Command G
        /// </summary>
        [Description("Command G")]
        G = 8,
        /// <summary>
        /// Command r
        /// </summary>
        [Description("Command r")]
        r = 9,
        /// <summary>
        /// Command H
        /// </summary>
        [Description("Command H")]
        H = 10,
        /// <summary>
        /// Command J
        /// </summary>
        [Description("Command J")]
        J = 11,
        /// <summary>
        /// Command N
        /// </summary>
        [Description("Command N")]
        N = 12,
        /// <summary>
        /// Command q
        /// </summary>
        [Description("Command q")]
        q = 13,
        /// <summary>
        /// Command P
        /// </summary>
        [Description("Command P")]
        P = 14,
        /// <summary>
        /// Command R
        /// </summary>
        [Description("Command R")]
        R = 15,
        /// <summary>
        /// Command Q
        /// </summary>
        [Description("Command Q")]
        Q = 16,
        /// <summary>
        /// Command O
        /// </summary>
        [Description("Command O")]
        O = 17,
        /// <summary>
        /// Command T
        /// </summary>
        [Description("Command T")]
        T = 18,
        /// <summary>
        /// Command t
        /// </summary>
        [Description("Command t")]
        t = 19,
        /// <summary>
        /// Command W
        /// </summary>
        [Description("Command W")]
        W = 20,
        /// <summary>
        /// Command X
        /// </summary>
        [Description("Command X")]
        X = 21,
        /// <summary>
        /// Command Y
        /// </summary>
        [Description("Command Y")]
        Y = 22,

        // The names the motor (test mode) and serial box code log under: each is the command letter it sends.
        [Description("Unknown Command")]
        UNKNOW = Unknown,
        [Description("Command G")]
        STARTMOT = G,
        [Description("Command J")]
        REQBOOTLOADERTYPE = J,
        [Description("Command N")]
        WRITEEEPROM_NFC = N,
        [Description("Command O")]
        OPTOTEST = O,
        [Description("Command P")]
        READOPTOTESTRESULTS = P,
        [Description("Command P")]
        OptoTestResults = P,
        [Description("Command R")]
        SETROTATION = R,
        [Description("Command T")]
        REFRESHRAM = T,
        [Description("Command W")]
        READEEPROM = W,
        [Description("Command X")]
        EXITTESTMOD = X,
        [Description("Command Y")]
        READFAULTBYTE = Y,
        [Description("Command c")]
        READTORQUE = c,
        [Description("Command e")]
        ERASEFLASH = e,
        [Description("Command i")]
        COPY2NFC = i,
        [Description("Command r")]
        Startkit = r,
        [Description("Command t")]
        QueryRPMandCFM = t,
        [Description("Command f")]
        ReadCurrentInputs = f,
        [Description("Command e")]
        SetFrequencyAndDutyCycle = e,
        [Description("Command P")]
        SetSignal24V = P,
        [Description("Command N")]
        SetPolarityAndMaxPWM = N,
        [Description("Command Y")]
        SetAutoPWM = Y,
        [Description("Command X")]
        SetAutoPWMX = X,
        [Description("Command T")]
        SetOptoGroups = T,
        [Description("Command C")]
        TestConnection = C,
        [Description("Command B")]
        OptoGroupTest = B,
        [Description("Command q")]
        SetBaud4800 = q,
        /// <summary>
        /// The serial box reset (DTR/RTS pulses), which sends no command letter
        /// </summary>
        [Description("Reset")]
        ResetASCIcode = 23,
    }
}
