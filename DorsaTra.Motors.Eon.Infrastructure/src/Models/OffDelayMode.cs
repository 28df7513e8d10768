/*
 * Empty class that only declares OffDelay as its XML root element name.
 */
using System.Xml.Serialization;

namespace DorsaTra.Motors.Eon.Infrastructure.Models
{
    [XmlRoot("OffDelay")]
    public class OffDelayMode
    {
    }
}
