/*
 * Defines the label editor contract. It turns a Telerik diagram's shapes, with an optional
 * drawable picture, into a string, and it turns such a string back into shapes or a picture. It
 * also imports and exports label files. For output, CalculatePages and GeneratePage work out how a
 * diagram spans pages of given sizes. PrintDiagram sends the diagram to a chosen print queue, and
 * PrintDiagramToFile writes a label editor diagram to a named file.
 */
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Controls.Diagrams.Extensions;
using Telerik.Windows.Diagrams.Core;

namespace DorsaTra.Modules.MotorProgram.Interfaces
{
	public interface ILabelEditorService
	{
		/// <summary>
		/// This overload takes an explicit width and height instead of a drawable picture; in the
		/// next overload the picture defaults to null.
		/// </summary>
		string Serialize(DiagramItemCollection shapesCollection, double width, double height);

		string Serialize(DiagramItemCollection shapesCollection, DrawablePicture drawablePicture = null);
	    /// <summary>
	    /// Takes a filter string and the same optional picture as Serialize, and reports the result
	    /// as a bool.
	    /// </summary>
	    bool Export(string filter, DiagramItemCollection shapesCollection, DrawablePicture drawablePicture = null);

		DrawablePicture Import(string fullFileName);

		DiagramItemCollection Deserialize(string serializedString);


        DrawablePicture GetDrawablePicture(string serializedString);


		/// <summary>
		/// Takes the list of page media sizes and a scale-down factor, and returns print preview
		/// items for the diagram.
		/// </summary>
		List<RadDiagramPrintPreviewItem> GeneratePage(RadDiagram diagram, Size pageSize, List<PageMediaSize> pageSizes, double scaleDownFactor);


		RadDiagramPagesInfo CalculatePages(RadDiagram diagram, Size pageSize, Thickness pageMargin);


	    /// <summary>
	    /// The second overload adds numCopies; both take whole-number horizontal and vertical
	    /// shifts alongside the actual page size.
	    /// </summary>
	    void PrintDiagram(string title, PageOrientation selectedPageOrientation, PrintQueue selectedPrintQueue, RadDiagram diagram, List<PageMediaSize> pageSizes, Size actualPageSize, int horizontalShift, int verticalShift);

        void PrintDiagram(string title, PageOrientation selectedPageOrientation, PrintQueue selectedPrintQueue, RadDiagram diagram, List<PageMediaSize> pageSizes, Size actualPageSize, int numCopies, int horizontalShift, int verticalShift);

        void PrintDiagramToFile(LabelEditorDiagram diagram, string filename);
    }
}
