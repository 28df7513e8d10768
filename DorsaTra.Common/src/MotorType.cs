/*
 * Describes one motor product type: its identifier with an enum view, title, icon and definition
 * files, the applications of that type, and other type identifiers it supports. MotorTypeEnum is a
 * plain cast, so an identifier with no matching member still yields a value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DorsaTra.Common
{
   public class MotorType : EntityBase
    {
        public MotorType()
        {
            this.Applications = new ObservableCollection<MotorApplicationInformation>();
        }
        public int TypeIdentifier { get; set; }
        public ProductTypes MotorTypeEnum => (ProductTypes)TypeIdentifier;
        public string Title { get; set; }
        public string IconPath { get; set; }
        public string DefinitionFile { get; set; }
        public string SecondaryMemoryDefinitionFile { get; set; }
        public byte BlaKBoxType { get; set; }
        public ObservableCollection<MotorApplicationInformation> Applications { get; set; }
        /// <summary>
        /// A public field rather than a property, starting empty on every instance.
        /// </summary>
        public IList<int> CrossTypesSupported = new List<int>();

    }
}
