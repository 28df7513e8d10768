// Marks a view model that edits a label (LabelEditorViewModel); no caller reads members through it.
namespace DorsaTra.Modules.MotorProgram.Interfaces
{
    public interface ILabelEditor
    {
    }
}
