using System.Xml.Serialization;


namespace DorsaTra.Modules.MotorProgram.Business.LabelEditor.SerializableShapes
{
    /// <summary>
    /// Model for Gradiant Stop
    /// </summary>
    public class GradiantStopModel
    {
        /// <summary>
        /// Gradient Stop Model
        /// </summary>
        public GradiantStopModel()
        {

        }
    }
}
