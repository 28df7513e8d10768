/*
 * Settings service of the factory-programmer host that ErrorMessageHelper can be built with.
 * No member is read from it in this code base.
 */
namespace MELVAVELFactoryProgrammer.Shared.ApplicationSettings.Interfaces
{
    public interface IFactoryProgrammerApplicationSettings
    {
    }
}
