/*
 * Reads numbered error records from an XML file beside the executing assembly and turns each
 * record's description, causes and recovery steps into display text. ErrorMessageHelper keeps the
 * parsed records in a static field and loads the file lazily on a GetErrorMessage call that finds
 * the list empty. It picks the es-MX file only when AppSettings has supplied a settings service
 * whose language code is "es-MX". A non-empty list is never reloaded, so AppSettings must run
 * before the first lookup for the language to take effect.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Constants;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVELFactoryProgrammer.Shared.ApplicationSettings.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram
{
	[Serializable]
	public class ErrorMessage
	{
		/// <summary>
		/// Numbering state shared by Causes and Steps. Each getter resets it to 0, so both lists
		/// start at 1 no matter which was read first.
		/// </summary>
		private int _linesCounter = 0;
		[XmlElement("errNumber")]
		public int Number
		{ get; set; }

		[XmlElement("errCategory")]
		public int Category
		{ get; set; }

		[XmlElement("errIcon")]
		public int Icon
		{ get; set; }

		[XmlElement("errManualModeTitle")]
		public string ManualModeTitle
		{ get; set; }

		[XmlElement("errManualModeDescription")]
		public string ManualModeDescription
		{ get; set; }

		[XmlElement("errLinkModeTitle")]
		public string LinkModeTitle
		{ get; set; }

		[XmlElement("errLinkModeDescription")]
		public string LinkModeDescription
		{ get; set; }

		[XmlElement("errCause1")]
		public string Cause1
		{ get; set; }

		[XmlElement("errCause2")]
		public string Cause2
		{ get; set; }

		[XmlElement("errCause3")]
		public string Cause3
		{ get; set; }

		[XmlElement("errCause4")]
		public string Cause4
		{ get; set; }

		[XmlElement("errCause5")]
		public string Cause5
		{ get; set; }

		[XmlElement("errCause6")]
		public string Cause6
		{ get; set; }

		[XmlElement("errCause7")]
		public string Cause7
		{ get; set; }

		[XmlElement("errCause8")]
		public string Cause8
		{ get; set; }

		[XmlElement("errCause9")]
		public string Cause9
		{ get; set; }

		[XmlElement("errCause10")]
		public string Cause10
		{ get; set; }

		[XmlElement("errStep1")]
		public string Step1
		{ get; set; }

		[XmlElement("errStep2")]
		public string Step2
		{ get; set; }

		[XmlElement("errStep3")]
		public string Step3
		{ get; set; }

		[XmlElement("errStep4")]
		public string Step4
		{ get; set; }

		[XmlElement("errStep5")]
		public string Step5
		{ get; set; }

		[XmlElement("errStep6")]
		public string Step6
		{ get; set; }

		[XmlElement("errStep7")]
		public string Step7
		{ get; set; }

		[XmlElement("errStep8")]
		public string Step8
		{ get; set; }

		[XmlElement("errStep9")]
		public string Step9
		{ get; set; }

		[XmlElement("errStep10")]
		public string Step10
		{ get; set; }

		/// <summary>
		/// Always starts with ManualModeDescription and a blank line; a null description gives an
		/// empty first line. The causes block appears only if Cause1 is set, and the steps block
		/// only if Step1 is set.
		/// </summary>
		public string MessageContent
		{
			get
			{
				StringBuilder messageContent = new StringBuilder();
				messageContent.Append(ManualModeDescription + "\r\n\r\n");
				if (!string.IsNullOrEmpty(Causes))
				{
					messageContent.Append("Possible causes: \r\n" + Causes + "\r\n");
				}
				if (!string.IsNullOrEmpty(Steps))
				{
					messageContent.Append("Proceed by: \r\n" + Steps);
				}
				return messageContent.ToString();
			}
		}

		/// <summary>
		/// Stops at the first null or empty slot, so later slots are ignored even when filled.
		/// Example: Cause1 "a", Cause2 "b", Cause3 empty and Cause4 "d" gives "1 - a", then "2 -
		/// b", each on its own line; "d" never appears.
		/// </summary>
		public string Causes
		{
			get
			{
				StringBuilder strCauses = new StringBuilder();
				_linesCounter = 0;
				if (!AppendStringLines(strCauses, Cause1))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause2))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause3))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause4))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause5))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause6))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause7))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause8))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause9))
				{
					return strCauses.ToString();
				}
				if (!AppendStringLines(strCauses, Cause10))
				{
					return strCauses.ToString();
				}
				return strCauses.ToString();
			}
		}

		/// <summary>
		/// Works like Causes over Step1 to Step10, with the same early stop at the first empty slot
		/// and numbering that restarts at 1.
		/// </summary>
		public string Steps
		{
			get
			{
				StringBuilder strSteps = new StringBuilder();
				_linesCounter = 0;
				if (!AppendStringLines(strSteps, Step1))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step2))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step3))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step4))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step5))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step6))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step7))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step8))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step9))
				{
					return strSteps.ToString();
				}
				if (!AppendStringLines(strSteps, Step10))
				{
					return strSteps.ToString();
				}
				return strSteps.ToString();

			}
		}

		/// <summary>
		/// Returns false on a null or empty line without touching the counter, which tells the
		/// caller to stop. Otherwise it increments the counter before formatting, so the first line
		/// is numbered 1.
		/// </summary>
		private bool AppendStringLines(StringBuilder stringLines, string line)
		{
			if (string.IsNullOrEmpty(line))
			{
				return false;
			}
			stringLines.AppendLine(string.Format("{0} - {1}", ++_linesCounter, line));
			return true;
		}
	}

	[Serializable]
	[XmlRoot("MELVAVELErrorData")]
	public class ErrorMessageData
	{
		/// <summary>
		/// Starting with an empty list rather than null lets GetErrorMessage check Count before any
		/// file has been loaded.
		/// </summary>
		public ErrorMessageData()
		{
			ErrorMessages = new List<ErrorMessage>();
		}

		[XmlElement("MELVAVELErrorMessage")]
		public List<ErrorMessage> ErrorMessages
		{ get; set; }
	}

	public class ErrorMessageHelper
	{
		/// <summary>
		/// Starts as an empty container so the first lookup triggers a load; each load replaces the
		/// whole instance with the deserialized one.
		/// </summary>
		private static ErrorMessageData _errorMessageData = new ErrorMessageData();
		private static IFactoryProgrammerApplicationSettings _applicationSettingService;
		private static IApplicationSettingsServiceBase _applicationSettingsService;

		public ErrorMessageHelper(IFactoryProgrammerApplicationSettings applicationSettingsService)
		{
			_applicationSettingService = applicationSettingsService;
		}

		/// <summary>
		/// Stores the service that LoadErrorMessagesFile reads for the language choice. It must be
		/// called before the first GetErrorMessage that loads the file.
		/// </summary>
		public static void AppSettings(IApplicationSettingsServiceBase applicationSettingsService1)
		{
			_applicationSettingsService = applicationSettingsService1;
		}

		/// <summary>
		/// Returns the first record whose Number matches, so with duplicate numbers the earlier one
		/// in the file wins. Returns null when no record matches. If the file yields no records,
		/// the file is read again on every call.
		/// </summary>
		public static ErrorMessage GetErrorMessage(int errorNumber)
		{
			if (_errorMessageData.ErrorMessages.Count == 0)
			{
				LoadErrorMessagesFile();
			}
			return _errorMessageData.ErrorMessages.FirstOrDefault(e => e.Number == errorNumber);
		}

		private static void LoadErrorMessagesFile()
		{
			// A null service, or any language code other than "es-MX", falls through to the
			// default file.
			if (_applicationSettingsService != null && Languages.GetCode(_applicationSettingsService.MiscellaneousSettings.Language) == "es-MX")
			{
				// The path is built from the directory of the executing assembly, not the working
				// directory. FileMode.Open throws if the file is not there, and that exception
				// propagates to GetErrorMessage.
				using (FileStream fileStream = new FileStream(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "MELVAVELErrorData.es-MX.xml"), FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (XmlReader xmlReader = XmlReader.Create(fileStream))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(ErrorMessageData), typeof(ErrorMessageData).GetNestedTypes());
						_errorMessageData = (ErrorMessageData)serializer.Deserialize(xmlReader);
					}
					fileStream.Close();
					fileStream.Dispose();
				}
			}
			else
			{
				using (FileStream fileStream = new FileStream(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "MELVAVELErrorData.xml"), FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (XmlReader xmlReader = XmlReader.Create(fileStream))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(ErrorMessageData), typeof(ErrorMessageData).GetNestedTypes());
						_errorMessageData = (ErrorMessageData)serializer.Deserialize(xmlReader);
					}
					fileStream.Close();
					fileStream.Dispose();
				}
			}
		}	
	}
}
