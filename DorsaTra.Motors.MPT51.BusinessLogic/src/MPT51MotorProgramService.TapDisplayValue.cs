/*
 * Converts a raw demand value into the number shown to the user. The regulation mode picks the
 * conversion, and for airflow and torque the unit chosen in the application settings picks the
 * scale. The torque scales also need the maximum torque for the motor's horsepower.
 */
using System.IO.Ports;
using Microsoft.Practices.ServiceLocation;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnsiteBase.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    public partial class MPT51MotorProgramService<TUserMemory, TSecondaryUserMemory> : EnsiteBaseMotorProgramService<UserMemoryMPT51, SecondaryUserMemoryMPT51>, IMPT51MotorProgramService
    {
        private double CalculateTapDisplayValue(double demandValue, HorsePower hp, RegulationMode regulationMode, short airflowDemanMax)
        {
            // Computed for every mode, but only the torque conversions below use it.
            double maxTorqueForHp = GetMaxTorqueForHorsePower(hp);
            // Speed mode ignores the unit settings and always scales linearly, so a demand of 44
            // becomes 44 * 256 / 22 = 512.
            if (regulationMode == RegulationMode.Speed)
            {
                return (demandValue * 256 / 22);
            }
            if (regulationMode == RegulationMode.Cfm)
            {
                // The setting is compared as an integer. A value other than 0, 1 or 2 matches no
                // case and returns the demand unchanged.
                switch ((int)ApplicationSettingService.ValuesAndStatistics.AirFlowDemandUnits)
                {
                    case 0:
                        return DemandUnitConverterHelper.DemandToPercentage(demandValue);
                    case 1:
                        // The CFM and CMH conversions scale against the airflowDemanMax argument
                        // rather than the horsepower torque.
                        return DemandUnitConverterHelper.DemandToCfm(demandValue, airflowDemanMax);
                    case 2:
                        return DemandUnitConverterHelper.DemandToCmh(demandValue, airflowDemanMax);
                }
                return demandValue;
            }
            // Any regulation mode other than Speed or Airflow reaches this torque branch. An
            // unrecognised torque unit setting again returns the raw demand.
            switch ((int)ApplicationSettingService.ValuesAndStatistics.TorqueDemandUnits)
            {
                case 0:
                    return DemandUnitConverterHelper.DemandToPercentage(demandValue);
                case 1:
                    return DemandUnitConverterHelper.DemandToOz(demandValue, maxTorqueForHp);
                case 2:
                    return DemandUnitConverterHelper.DemandToNewton(demandValue, maxTorqueForHp);
            }
            return demandValue;
        }
    }
}
