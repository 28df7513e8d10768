/*
 * Development unit descriptor of the Outdoor460 motor: the Ensite tap signal lines and decoding,
 * which the Outdoor460 control board shares.
 */
namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public class DevUnitBusinessLogic : DorsaTra.Motors.Ensite.BusinessLogic.DevUnitBusinessLogic
    {
    }
}
