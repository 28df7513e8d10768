/*
 * Development unit descriptor of the EnsiteAir460 motor (registered by the EnduraProII460 module):
 * the Ensite tap signal lines and decoding, as the Outdoor460 descriptor uses them.
 */
namespace DorsaTra.Motors.EnsiteAir460.BusinessLogic
{
    public class DevUnitBusinessLogic : DorsaTra.Motors.Ensite.BusinessLogic.DevUnitBusinessLogic
    {
    }
}
