/*
 * Models one motor program entry of an application file: id and name as XML attributes, and
 * publication status, editor, last-edited text, part number and notes as elements. Only Name
 * raises change notifications through ModelBindableBase; the other properties don't notify a bound
 * view. The Application back-reference is skipped by the serializer, so it has to be set after
 * loading, and IsActive is derived from Status.
 */
using System;
using System.Xml.Serialization;
using DorsaTra.Common.Models;
using DorsaTra.Common.Interfaces;

namespace DorsaTra.Common
{
    [Serializable()]
    [XmlRoot("motorProgram")]
    public class MotorProgramInformation : ModelBindableBase, ICopy
    {
        private string _Name;

        // Constants for accessing the App file.
        private const string ID_ATTRIBUTE               = "ui_id";
        private const string NAME_ATTRIBUTE             = "name";
        private const string STATUS_ATTRIBUTE           = "publicationStatus";
        private const string EDITED_BY_ATTRIBUTE        = "editedBy";
        private const string LAST_EDITED_ATTRIBUTE      = "lastEdited";
        private const string PART_NUMBER_ATTRIBUTE      = "oemprtnbr";
        private const string NOTES_ATTRIBUTE            = "notes";

        [XmlAttribute(ID_ATTRIBUTE)]
        public string Id { get; set; }
        [XmlAttribute(NAME_ATTRIBUTE)]
        public string Name {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }
        /// <summary>
        /// The element name is given literally here; STATUS_ATTRIBUTE holds the same text.
        /// </summary>
        [XmlElement("publicationStatus")]
        public MotorProgramPublicationStatus Status { get; set; }
        [XmlIgnore]
        public MotorApplicationInformation Application { get; set; }
        /// <summary>
        /// Every status except Deleted counts as active.
        /// </summary>
        [XmlIgnore]
        public bool IsActive { get { return (MotorProgramPublicationStatus.Deleted != Status); } }

        [XmlElement(EDITED_BY_ATTRIBUTE)]
        public string EditedBy { get; set; }

        [XmlElement(LAST_EDITED_ATTRIBUTE)]
        public string LastEdited { get; set; }

        [XmlElement(PART_NUMBER_ATTRIBUTE)]
        public string PartNumber { get; set; }

        [XmlElement(NOTES_ATTRIBUTE)]
        public string Notes { get; set; }
    }
}
