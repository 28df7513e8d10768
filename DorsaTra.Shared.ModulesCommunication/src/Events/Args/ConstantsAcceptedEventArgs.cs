/*
 * Carries accepted airflow constants in one of two coefficient layouts, with Version telling
 * subscribers which coefficients hold data.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ConstantsAcceptedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public ConstantsAcceptedEventArgs()
        {
        }

        /// <summary>
        /// Version 1 layout fills only A1 to A4, so A0, A5 and A6 stay 0; for example (1200, 1.1,
        /// 2.2, 3.3, 4.4) yields Version 1, MaxAirflow 1200 and A0 equal to 0.
        /// </summary>
        public ConstantsAcceptedEventArgs(short maxAirflow, double a1, double a2, double a3, double a4)
        {
            Version = 1;
            MaxAirflow = maxAirflow;
            A1 = a1;
            A2 = a2;
            A3 = a3;
            A4 = a4;
        }

        /// <summary>
        /// Version 2 layout fills all seven coefficients A0 to A6.
        /// </summary>
        public ConstantsAcceptedEventArgs(short maxAirflow, double a0, double a1, double a2, double a3, double a4, double a5, double a6)
        {
            Version = 2;
            MaxAirflow = maxAirflow;
            A0 = a0;
            A1 = a1;
            A2 = a2;
            A3 = a3;
            A4 = a4;
            A5 = a5;
            A6 = a6;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays 0 when the parameterless constructor is used, unless a publisher sets it.
        /// </summary>
        public short Version { get; set; }

        public short MaxAirflow { get; set; }

        public double A0 { get; set; }

        public double A1 { get; set; }

        public double A2 { get; set; }

        public double A3 { get; set; }

        public double A4 { get; set; }

        public double A5 { get; set; }

        public double A6 { get; set; }

        #endregion
    }
}
