/*
 * Lets the user pick one entry from a list of session step XML elements and shows how many
 * original points it holds. The chosen entry is exposed as a zero-based Step once OK closes the
 * dialog with a true result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Views
{
	/// <summary>
	/// Interaction logic for AFSessionImportDialog.xaml
	/// </summary>
	public partial class AFSessionImportDialog : Window
	{
        List<System.Xml.Linq.XElement> sessionSteps;
        public AFSessionImportDialog(List<System.Xml.Linq.XElement> _sessionSteps)
		{
			InitializeComponent();
			this.sessionSteps = _sessionSteps;
            // Choices are shown 1-based, so three steps give the choices 1, 2 and 3.
            for (int i = 1; i <= sessionSteps.Count; i++)
            {
                this.cboStep.Items.Add(i);
            }
        }
        public int Step { get; set; }

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

        private void cboStep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Turns the shown number back into a zero-based index, so choosing 2 sets Step to 1.
            Step = (int)e.AddedItems[0] - 1;
            int numPoints = 0;
            // A step without an OriginalPoints element makes Element return null and the chained
            // call throw, and the catch turns that into a message.
            try
            {
                numPoints = sessionSteps[Step].Element("OriginalPoints").Elements("Point").Count();
                tbNumPoints.Text = string.Format("{0} data points", numPoints);
            }
            catch
            {
                tbNumPoints.Text = "Problem reading session info";
            }
        }
    }
}
