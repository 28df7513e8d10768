/*
 * Holds the reports for a set of motors together with an integer product type. Unlike the other
 * containers here it has no constructor, so Models is null until a collection is assigned.
 * Replacing Models notifies bindings.
 */
using System.Collections.ObjectModel;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    public class MotorMemoryDiagnosticModelCollection : DorsaTra.Common.Models.ModelBindableBase
    {
        private ObservableCollection<MotorMemoryDiagnosticModel> _models;



        /// <summary>
        /// Gets or sets the type of the motor product.
        /// </summary>
        /// <value>
        /// The type of the motor product.
        /// </value>
        public int MotorProductType { get; set; }

        /// <summary>
        /// Gets the models.
        /// </summary>
        /// <value>
        /// The models.
        /// </value>
        public ObservableCollection<MotorMemoryDiagnosticModel> Models
        {
            get { return _models; }
            set { SetProperty(ref _models, value, () => Models); }
        }
    }
}
