/*
 * Contract for components that expose which motor type is selected for communication.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Interfaces
{
    public interface IMotorSelection
    {
        /// <summary>
        /// Gets or sets an enum value that indicates which product to communicate with.
        /// </summary>
        MotorType SelectedMotor { get; set; }
    }
}
