/*
 * One override as a name and value pair, both kept as strings.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models
{
    public interface IProgramConfigurationOverrideModel
    {
        string AttributeName { get; set; }
        string AttributeValue { get; set; }
    }
}
