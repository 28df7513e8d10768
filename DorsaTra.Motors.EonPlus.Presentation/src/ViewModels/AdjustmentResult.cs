/*
 * Which demand limit a duty-cycle or demand check asks the EON+ configuration view model to move
 * (to adjustValue) after it accepts a new value; None leaves both as they are.
 */
namespace DorsaTra.Motors.EonPlus.Presentation.ViewModels
{
    public enum AdjustmentResult
    {
        None,
        MaximumDemand,
        MinimumDemand
    }
}
