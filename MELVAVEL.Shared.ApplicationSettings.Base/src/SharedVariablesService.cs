/*
 * Holds one mutable set of values that parts of the tool write and others read through
 * ISharedVariablesService. The constructor gives RegisteredMotors and AirflowConstants empty
 * instances, fixes ConnectedMotor and ApplicationPath, and leaves TapValues null. Every flag,
 * ErrorCode, AlgorithmVersion and each CCFM coefficient starts at false, 0 or 0.0 until a caller
 * sets it. Only ConnectedMotor and ApplicationPath are get-only. Every other member can be
 * replaced at any time, and nothing here locks or checks the values it stores.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Models;
using DorsaTra.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MELVAVEL.Shared.ApplicationSettings.Base
{
    /// <summary>
    /// Repository for all shared MELVAVELTool variables
    /// </summary>
    public class SharedVariablesService : ISharedVariablesService
    {
        /// <summary>
        /// Getter and Setter for RegisteredMotors values
        /// </summary>
        public ObservableCollection<MotorType> RegisteredMotors { get; set; }

        /// <summary>
        /// Getter and Setter for TapValues values
        /// </summary>
        public ObservableCollection<float?> TapValues { get; set; }

        /// <summary>
        /// Starts empty, so reading a key that was never added with the indexer throws
        /// KeyNotFoundException, and adding the same key twice with Add throws ArgumentException.
        /// Because the setter is public, a caller can also replace the dictionary with null.
        /// </summary>
        public Dictionary<string, double> AirflowConstants { get; set; }


        /// <summary>
        /// Getter and Setter for Max Airflow value
        /// </summary>
        public short MaxAirflow { get; set; }

        /// <summary>
        /// Getter for methods in Other test
        /// </summary>
        public ConnectedMotor ConnectedMotor { get; }

        /// <summary>
        /// Getter for MELVAVELTool Application path
        /// </summary>
        public string ApplicationPath { get; }

        /// <summary>
        /// Get and Set for CopiedWorkItem values
        /// </summary>
        public CopiedWorkItem CopiedWorkItem { get; set; }

        /// <summary>
        /// Initialize the class
        /// </summary>
        public SharedVariablesService()
        {
            // Created empty rather than null so that bound views can enumerate it at once and
            // receive CollectionChanged events. If the setter later swaps in a new collection,
            // handlers on the old instance will not see changes made to the new one.
            RegisteredMotors = new ObservableCollection<MotorType>();
            // Read once during construction and never changed afterwards, because the property has
            // no setter. It is the base directory of the current AppDomain, which is normally the
            // folder the program started from.
            ApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
            // Get-only, so this one ConnectedMotor instance lasts as long as the service. Callers
            // change the motor's state through its own members rather than swapping in a new
            // object.
            ConnectedMotor = new ConnectedMotor();
            // Unlike the other collections, TapValues has no instance until a caller assigns one.
            // Readers must check for null before enumerating it, and each float? element inside it
            // may also be null.
            TapValues = null;
            // Starts with no entries. Any airflow constant has to be added before it is looked up.
            AirflowConstants = new Dictionary<string, double>();
        }

        /// <summary>
        /// Getter and setter for Encrypt Verbose Logging value
        /// </summary>
        public bool EncryptVerboseLogging { get; set; }

        /// <summary>
        /// Getter and Setter for Bypass Cable Test After Programming value
        /// </summary>
        public bool BypassCableTestAfterProgramming { get; set; }

        /// <summary>
        /// Getter and Setter for ErrorCode value
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Getter and Setter for SuppressPopups (sessions) value
        /// </summary>
        public bool SuppressPopups { get; set; }

        /// <summary>
        /// Getter and Setter for LinkModeActive (sessions) value
        /// </summary>
        public bool LinkModeActive { get; set; }

        /// <summary>
        /// Getter and Setter for Protected Settings
        /// </summary>
        public bool SettingsProtected { get; set; }

        /// <summary>
        /// Getter and Setter for IsFactoryProgrammer
        /// </summary>
        public bool IsFactoryProgrammer { get; set; }

        /// <summary>
        /// Getter and Setter for InvertComm
        /// </summary>
        public bool InvertComm { get; set; }

        /// <summary>
        /// Getter and Setter for Application Creation Combobox
        /// </summary>
        public IReadOnlyList<ProductTypes> ApplicationCreationSupported { get; set; }

        /// <summary>
        /// Getter and Setter for AlgorithmVersion
        /// </summary>
        public int AlgorithmVersion { get; set; }

        /// <summary>
        /// Getter and Setter for delay bias for Channel1 PWM in Factory Equation mode.
        /// </summary>
        public double CCFM1_A1 { get; set; }

        /// <summary>
        /// Getter and Setter for Offset adder for delay bias for Channel1 PWM in Factory Equation mode.
        /// </summary>
        public double CCFM1_A2 { get; set; }

        /// <summary>
        /// Getter and Setter for Delay bias for Channel1 dimmed PWM in Factory Equation Mode.
        /// </summary>
        public double CCFM1_A3 { get; set; }

        /// <summary>
        /// Getter and Setter for Delay bias Channel1 dimmed PWM in Factory Equation mode when Torq Enb bit is SET.
        /// </summary>
        public double CCFM1_A4 { get; set; }

        /// <summary>
        /// Getter and Setter for Percentage in decimal format for Channel2 PWM in Factory Equation Mode.
        /// </summary>
        public double CCFM2_A0 { get; set; }

        /// <summary>
        /// Getter and Setter for Offset delay time for Channel2 PWM in Factory Equation Mode.
        /// </summary>
        public double CCFM2_A1 { get; set; }

        /// <summary>
        /// Getter and Setter for Coefficient for Channel2 PWM in Factory Equation Mode.
        /// </summary>
        public double CCFM2_A2 { get; set; }

        /// <summary>
        /// Getter and Setter for Offset adder for Channel2 dimmed PWM for Factory Equation Mode.
        /// </summary>
        public double CCFM2_A3 { get; set; }

        /// <summary>
        /// Getter and Setter for Y intercept for Channel2 dimmed PWM for Factory Equation Mode.
        /// </summary>
        public double CCFM2_A4 { get; set; }

        /// <summary>
        /// Getter and Setter for Slope for Channel2 dimmed PWM for Factory Equation Mode.
        /// </summary>
        public double CCFM2_A5 { get; set; }

        /// <summary>
        /// Getter and Setter for Exponent of fractional duty cycle for Channel2 dimmed PWM in Factory Equation Mode.
        /// </summary>
        public double CCFM2_A6 { get; set; }
    }
}
