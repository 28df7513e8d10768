// Stands in for FentaFen.Reports.Report, the outside label-designer library whose saved designs are the
// legacy label format (text containing "DefaultLabelDesign"); the program registers it as its
// ILegacyLabelConverter. The legacy format belongs to that library and is not available here, so this
// plain stand-in converts a legacy design into an empty current design: the program loads the program
// file and the label is designed anew in the label editor.
using DorsaTra.Utilities.LegacyLabelConverter;

namespace FentaFen.Reports
{
    public class Report : ILegacyLabelConverter
    {
        public string GetLabel(string legacyLabel)
        {
            return string.Empty;
        }
    }
}
