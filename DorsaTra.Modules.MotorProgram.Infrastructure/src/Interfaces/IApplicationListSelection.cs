/*
 * Contract exposing a gettable and settable selected item, typed as object.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces
{
    public interface IApplicationListSelection
    {
        object SelectedModel { get; set; }

       
    }
}
