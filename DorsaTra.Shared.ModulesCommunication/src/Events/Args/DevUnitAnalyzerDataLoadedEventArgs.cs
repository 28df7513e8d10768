/*
 * Describes data loaded for the development unit analyzer: operating mode, voltage and horsepower
 * as text, the product type, a flag for default values, and optionally the loaded program. None of
 * the strings is parsed or checked here.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DevUnitAnalyzerDataLoadedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public DevUnitAnalyzerDataLoadedEventArgs()
        {
        }

        public DevUnitAnalyzerDataLoadedEventArgs(string operatingMode, string voltage, string horsePower,
            string rotationDirection, ProductTypes productType)
        {
            OperatingMode = operatingMode;
            Voltage = voltage;
            HorsePower = horsePower;
            ProductType = productType;
        }

        #endregion

        #region Properties
        public string OperatingMode { get; set; }

        public string Voltage { get; set; }

        public string HorsePower { get; set; }

        /// <summary>
        /// No constructor sets this flag, so it stays false unless a publisher assigns it.
        /// </summary>
        public bool IsDefaultValuesLoaded { get; set; }

        public ProductTypes ProductType { get; set; }

        /// <summary>
        /// Also set only after construction; it is null unless a publisher assigns a program.
        /// </summary>
        public MotorProgramInformation Program { get; set; }
        #endregion
    }
}
