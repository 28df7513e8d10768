/*
 * Holds the values one program report shows: tap count, input type, torque unit, an image, header
 * text for five taps, and rows of off-delay, on-delay and torque values per tap, with MotorTaps as
 * a collection.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DorsaTra.Motors.MPT51.Models
{
   /// <summary>
   /// DataObject and the Select method mark the class as an object data source for report and
   /// designer tools.
   /// </summary>
   [DataObject]
   public class ProgramReportModel : ReportModel
   {
      #region Properties

      public string NoOfTaps { get; set; }
      public string InputType { get; set; }
      public string TorqueUnit { get; set; }
      public System.Drawing.Image ImagePath { get; set; }

      public Taps lstOffDelay { get; set; }
      public Taps lstOnDelay { get; set; }
      public Taps lstTorque { get; set; }
      public TapHeader lstTapsHeader { get; set; }
      #endregion
      public ObservableCollection<MotorTapViewModel> MotorTaps { get; set; }

      /// <summary>
      /// Returns the passed model unchanged, so the data source receives the already filled model.
      /// </summary>
      [DataObjectMethod(DataObjectMethodType.Select)]
      public ProgramReportModel GetProgramReportModel(ProgramReportModel programReportModel)
      {
         return programReportModel;
      }
   }

   /// <summary>
   /// Each tap getter shows 0 when its value is null or empty; setting Tap2 to an empty string, for
   /// example, reads back as 0.
   /// </summary>
   public class Taps
   {
      private string _tap1;
      private string _tap2;
      private string _tap3;
      private string _tap4;
      private string _tap5;
      public string Tap1
      {
         get { return string.IsNullOrEmpty(_tap1) ? "0" : _tap1; }
         set { _tap1 = value; }
      }			
      public string Tap2
      {
         get { return string.IsNullOrEmpty(_tap2) ? "0" : _tap2; }
         set { _tap2 = value; }
      }			
      public string Tap3
      {
         get { return string.IsNullOrEmpty(_tap3) ? "0" : _tap3; }
         set { _tap3 = value; }
      }			
      public string Tap4
      {
         get { return string.IsNullOrEmpty(_tap4) ? "0" : _tap4; }
         set { _tap4 = value; }
      }			
      public string Tap5
      {
         get { return string.IsNullOrEmpty(_tap5) ? "0" : _tap5; }
         set { _tap5 = value; }
      }
   }
   /// <summary>
   /// Unlike Taps, header texts are returned as stored, null included.
   /// </summary>
   public class TapHeader
   {
      public string Tap1 { get; set; }
      public string Tap2 { get; set; }
      public string Tap3 { get; set; }
      public string Tap4 { get; set; }
      public string Tap5 { get; set; }
   }
}
