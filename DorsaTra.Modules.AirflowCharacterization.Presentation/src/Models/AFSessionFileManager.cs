/*
 * Reads airflow test data from CSV or session XML files into an IAirflowDataRepository, reads
 * session header details into an Info object, and saves or restores whole Session objects with
 * XmlSerializer. Convert chooses a path from the file extension. CSV rows become characterization
 * points directly. A session file instead hands its first two SessionStep elements to
 * GetDataFromSessionStep, which rebuilds the repository's point collections, maximum airflow and
 * curve constants. The repository is the shared state: each load replaces its collections rather
 * than adding to them, and which constants are read depends on the AlgorithmVersion already in the
 * repository before the call. Scaling holds fixed factors that turn rpm, cfm and torque percent
 * into raw scaled values.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Models;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Interfaces;
using System.Collections.ObjectModel;
using System.IO;


namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    public class AFSessionFileManager
    {
        /// <summary>
        /// Session file extension without the leading dot. The comparisons in this class upper-case
        /// Path.GetExtension first, so they test against the upper-cased dotted form instead.
        /// </summary>
        public const string FileExt = "MELVAVEL_AFSession";

        /// <summary>
        /// Only checks that the name ends in the session extension and writes nothing. The
        /// extension is upper-cased, so the match ignores case. A match returns true with an empty
        /// errorMessage; anything else, including a name with no extension, returns false with
        /// "Unsupported file type".
        /// </summary>
        public static bool SaveCsv(string filename, out string errorMessage)
        {

            string ext = Path.GetExtension(filename).ToUpper();
            errorMessage = string.Empty;

            // Valid Save file format
            if (ext == ".MELVAVEL_AFSESSION") return true;

            // Unsupported File Type
            errorMessage = "Unsupported file type";
            return false;            
        }

        /// <summary>
        /// Tells GetDataFromSessionStep which repository collection to replace and whether to read
        /// curve constants. Only CharacterizationData reads them, and only VerificationData sets
        /// IsConstantsAccepted.
        /// </summary>
        enum DataSetType
        {
            CharacterizationData,
            VerificationData
        }

        /// <summary>
        /// Loads a .csv or session file into the repository and reports success. On false,
        /// errorMessage holds one of three things: the exception text, "Unsupported file type" or
        /// "No valid data points". It stays empty when a session file had no SessionStep or a step
        /// could not be read.
        /// </summary>
        public static bool Convert(string filename, IAirflowDataRepository airflowDataRepository, out string errorMessage)
        {
            string ext = Path.GetExtension(filename).ToUpper();
            // CharacterizationData is replaced before the extension is checked. An unsupported
            // file or a failed load therefore still leaves the repository with a new collection,
            // either empty or partly filled.
            airflowDataRepository.CharacterizationData = new ObservableCollection<Point>();
            errorMessage = string.Empty;

            // The extension was upper-cased, so .csv, .Csv and .CSV all take the CSV branch.
            switch (ext)
            {
                //
                // CSV
                //
                case ".CSV":
                    try
                    {
                        using (CsvHelper.CsvParser reader = new CsvHelper.CsvParser(File.OpenText(filename)))
                        {
                            string[] oneLine;
                            // CsvParser.Read returns null at the end of input; each non-null
                            // result is the fields of one row.
                            while ((oneLine = reader.Read()) != null)
                            {

                                // Each row is parsed on its own. A header row, a row with fewer
                                // than four fields, or any non-numeric value among the first four
                                // throws here and only that row is skipped.
                                try
                                {
                                    // Double.Parse and Single.Parse use the current culture, so
                                    // the accepted decimal separator follows the machine's
                                    // regional settings.
                                    double staticPressure = Double.Parse(oneLine[0]);     // Column 1
                                    double speed = Double.Parse(oneLine[1]);              // Column 2
                                    float torquePercent = Single.Parse(oneLine[2]);   // Column 3
                                    // The fourth value is still parsed, so it must be numeric for
                                    // the row to be kept.
                                    Single.Parse(oneLine[3]);                        // Column 4 old airflow no longer used

                                    Point oAPoint = new Point(
                                            "Black",	// color
                                            0,		// GM airflow
                                            0,		// Objective airflow
                                            staticPressure,	// static pressure
                                            speed,	// speed in rpm	
                                            torquePercent,	//torque percent
                                            "Normal",	// weight enum
                                            "",		// notes
                                            true,	// enabled
                                            0		// Error percentage							
                                            );
                                    // Points keep file order. MaxAirflow is not reset before the
                                    // loop, so a larger value from an earlier load stays. It only
                                    // grows, to staticPressure times 1.1, rounded to two decimals
                                    // and then truncated by the Int16 cast: 12.5 gives
                                    // Math.Round(1375)/100 = 13.75, stored as 13.
                                    airflowDataRepository.CharacterizationData.Add(oAPoint);

                                    // Determine max airflow based on previous points or 10% greater than current point.
                                    if (staticPressure > airflowDataRepository.MaxAirflow)
                                        airflowDataRepository.MaxAirflow = (Int16)(Math.Round(staticPressure * 110) / 100);

                                }
                                catch (Exception)
                                {
                                    // parse error continue trying...
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Only failures outside the row loop reach here, such as a missing or
                        // locked file; the load ends with that exception's message.
                        errorMessage = e.Message;
                        return false;
                    }

                    // Only the CSV branch reaches the empty-collection check below, because the
                    // session branch always returns from inside the switch.
                    break;
                //
                // SESSION FILES
                //
                case ".MELVAVEL_AFSESSION":
                    try
                    {
                        // XDocument.Load throws for a missing file or malformed XML; the catch
                        // below turns that into errorMessage.
                        XDocument afSessionDoc = XDocument.Load(filename);

                        double schemaVersion = 0;
                        // A missing Version element yields a null value, TryParse fails and
                        // schemaVersion is 0. The step reader treats 0 like any version below 2:
                        // it reads the TorquePercent field and scales CCFM2 constants.
                        double.TryParse(afSessionDoc.Root.Element("Version")?.Value, out schemaVersion);

                        // A missing SessionSteps element makes Element return null and this line
                        // throw, which is reported through the catch. A SessionSteps with no
                        // SessionStep children returns false with an empty errorMessage.
                        var sessionSteps = afSessionDoc.Root.Element("SessionSteps").Elements("SessionStep").ToList();
                        var sessionStepsCount = sessionSteps.Count();

                        // The first step always holds characterization data and the second
                        // verification data; any steps after the second are ignored.
                        if (sessionStepsCount >= 1)
                        {
                            // A failed step returns false with no message, and the repository
                            // keeps whatever that call had already replaced.
                            if (!GetDataFromSessionStep(sessionSteps[0], airflowDataRepository, schemaVersion, DataSetType.CharacterizationData))
                            {
                                return false;   
                            }

                            if (sessionStepsCount >= 2)
                            {
                                if (!GetDataFromSessionStep(sessionSteps[1], airflowDataRepository, schemaVersion, DataSetType.VerificationData))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // With only one step, verification points left from an earlier
                                // load are cleared in place, keeping the same collection object,
                                // so only this file's data remains.
                                airflowDataRepository.VerificationData.Clear();
                            }

                            return true;
                        }

                        return false;
                    }
                    catch (Exception e)
                    {
                        errorMessage = e.Message;
                        return false;
                    }

                default:
                    errorMessage = "Unsupported file type";
                    return false;
            }

            // Reached only by CSV input; a file where every row failed to parse ends here.
            if (airflowDataRepository.CharacterizationData.Count == 0)
            {
                errorMessage = "No valid data points";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills one data set from a SessionStep element and returns false on any failure,
        /// swallowing the exception. It reads MaxAirFlow, every OriginalPoints/Point and, for the
        /// characterization set only, the CalculatedConstants. How the constants are read depends
        /// on the repository's AlgorithmVersion and the schema version. Required elements throw
        /// when missing and so end in false: MaxAirFlow, OriginalPoints, StaticPressure, Color or
        /// Color_ARGB, and CalculatedConstants for characterization.
        /// </summary>
        private static bool GetDataFromSessionStep
            (
            XElement dataSetRoot, 
            IAirflowDataRepository airflowDataRepository, 
            double schemaVersion, 
            DataSetType dataSetType
            )
        {                                      
            // set appropriate data set
            ObservableCollection<Point> data;
            // A fresh collection is assigned before parsing. On failure the repository therefore
            // holds the points read so far, not the previous set.
            if (dataSetType == DataSetType.CharacterizationData)
            {
                data = new ObservableCollection<Point>();
                airflowDataRepository.CharacterizationData = data;
            }
            else
            {
                data = new ObservableCollection<Point>();
                airflowDataRepository.VerificationData = data;
                // Loading a verification set marks the constants as accepted, even if this step
                // later fails.
                airflowDataRepository.IsConstantsAccepted = true;
            }

            try
            {
                // These values live outside the point loop. A point that lacks an optional element
                // (airflow, speed, torque, weight, notes, error or enabled) takes the previous
                // point's value instead of a default.
                Double dDesiredAirflow = 0;
                Double dMeasuredAirflow = 0;
                Double dErrorPerc = 0;
                Double dSpeed = 0;
                Single fTorquePerc = 0;
                String sNotes = "";
                String sWeight = "";
                bool bEnabled = false;

                double dA0 = 0, dA1 = 0, dA2 = 0, dA3 = 0, dA4 = 0, dA5 = 0, dA6 = 0;

                // MaxAirFlow
                Int16 maxAir;
                // A MaxAirFlow value that doesn't parse as Int16 leaves the old value; the point
                // loop can still raise it from measured airflow.
                if (Int16.TryParse(dataSetRoot.Element("MaxAirFlow").Value, out maxAir))
                {
                    airflowDataRepository.MaxAirflow = maxAir;
                }
            
                // Get the points
                var oPoints = dataSetRoot.Element("OriginalPoints");
                foreach (XElement oPoint in oPoints.Elements("Point"))
                {
                    string color = "Black";
                    double staticPressure;

                    //
                    // Get Values From XML
                    //
                    if (oPoint.Element("Color") != null)
                    {
                        color = oPoint.Element("Color").Value;
                    }
                    else
                    {
                        // Some points store color as an ARGB integer. It is compared with the ARGB
                        // of each name in Point.ColorList via System.Drawing.Color.FromName, and
                        // an unmatched value stays Black. If Color_ARGB is missing too, the
                        // explicit int cast of a null element throws and the step fails.
                        int col = (int)oPoint.Element("Color_ARGB");

                        foreach (string s in Point.ColorList)
                        {
                            if (System.Drawing.Color.FromName(s).ToArgb() == col)
                            {
                                color = s;
                                break;
                            }
                        }
                    }

                    // Static pressure is required. A missing element throws NullReferenceException
                    // and a non-numeric value FormatException, and either one fails the whole
                    // step.
                    staticPressure = double.Parse(oPoint.Element("StaticPressure").Value);

                    // Resolve Desired Airflow
                    if (oPoint.Element("DesiredAirflow") != null)
                    {
                        // DesiredAirflow takes precedence; ObjectiveAirflow is read only when
                        // DesiredAirflow is absent.
                        dDesiredAirflow = Double.Parse(oPoint.Element("DesiredAirflow").Value);
                    }
                    else if (oPoint.Element("ObjectiveAirflow") != null)
                    {
                        dDesiredAirflow = Double.Parse(oPoint.Element("ObjectiveAirflow").Value);
                    }


                    // Resolve Measured Airflow
                    if (oPoint.Element("MeasuredAirflow") != null)
                    {
                        // MeasuredAirflow takes precedence over ActualAirflow in the same way.
                        dMeasuredAirflow = Double.Parse(oPoint.Element("MeasuredAirflow").Value);
                    }
                    else if (oPoint.Element("ActualAirflow") != null)
                    {
                        dMeasuredAirflow = Double.Parse(oPoint.Element("ActualAirflow").Value);
                    }

                    // get speed if exists
                    if (oPoint.Element("Speed") != null) dSpeed = Double.Parse(oPoint.Element("Speed").Value);

                    // get torque
                    if (schemaVersion < 2 && oPoint.Element("TorquePercent") != null) fTorquePerc = Single.Parse(oPoint.Element("TorquePercent").Value);
                    // Schema 2 and later read torque from Torque, and earlier files read it from
                    // TorquePercent; the other name is ignored. A version 2 point carrying only
                    // TorquePercent keeps the previous point's torque.
                    if (schemaVersion >= 2 && oPoint.Element("Torque") != null) fTorquePerc = Single.Parse(oPoint.Element("Torque").Value);

                    // get estimated torque
                    if (oPoint.Element("TorqueEstimated") != null) { double TorqueEstimated = Double.Parse(oPoint.Element("TorqueEstimated").Value); }

                    if (oPoint.Element("Weight") != null) { sWeight = oPoint.Element("Weight").Value; }
                    if (oPoint.Element("Notes") != null) { sNotes = oPoint.Element("Notes").Value; }
                    if (oPoint.Element("ErrorPerc") != null) { dErrorPerc = Double.Parse(oPoint.Element("ErrorPerc").Value); }
                    if (oPoint.Element("Enabled") != null) { bEnabled = Boolean.Parse(oPoint.Element("Enabled").Value); }
                    if (oPoint.Element("RowNum") != null) { int nRowNum = int.Parse(oPoint.Element("RowNum").Value); }

                    Point point = new Point
                        (
                        color,  // String
                        staticPressure,   // Double
                        dDesiredAirflow, // Double
                        dMeasuredAirflow, // Double
                        dSpeed, // Double
                        fTorquePerc,  // Single
                        sWeight, // String
                        sNotes, // String
                        bEnabled, // Boolean
                        dErrorPerc // Double
                        );

                    // After adding, the point's measured airflow may raise MaxAirflow to 110% of
                    // it, rounded to two decimals and then truncated by the Int16 cast. For
                    // example, 1234.5 gives Math.Round(135795)/100 = 1357.95, stored as 1357. The
                    // file's MaxAirFlow was applied first, so the larger of the two wins.
                    data.Add(point);

                    //calculate maxairflow
                    if (dMeasuredAirflow > airflowDataRepository.MaxAirflow)
                    {
                        // max = 10% greater current max airflow
                        airflowDataRepository.MaxAirflow = (Int16)(Math.Round(dMeasuredAirflow * 110) / 100);
                    }
                }

                // only read calculate constants for characterization data set
                // if we are algo version CCFM2 / CCFM2
                // otherwise read calc constants for CCFM1
                if (dataSetType == DataSetType.CharacterizationData)
                {
                    // Old-schema files loaded while the repository is already on CCFM2 are
                    // converted. Each constant is divided by 2^15, so a stored 16384 becomes 0.5,
                    // then rounded by ConstantStorage.RoundToNearestHalf, converted with
                    // Half.GetWord and stored. A constant is set only if its element exists and
                    // parses; otherwise the repository's current value stays. A missing
                    // CalculatedConstants element throws and fails the step.
                    if (airflowDataRepository.AlgorithmVersion == AlgorithmVersionEnum.CCFM2 && schemaVersion < 2)
                    {
                        // get calculated constants
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A0")?.Value, out dA0))
                        {
                            // convert from cfm to scaled stored value
                            airflowDataRepository.CCFM2_A0 = Half.GetWord(System.ConstantStorage.RoundToNearestHalf(dA0 / Math.Pow(2, 15)));
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A1")?.Value, out dA1))
                        {
                            // convert from cfm to scaled stored value
                            airflowDataRepository.CCFM2_A1 = Half.GetWord(System.ConstantStorage.RoundToNearestHalf(dA1 / Math.Pow(2, 15)));
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A2")?.Value, out dA2))
                        {
                            // convert from cfm to scaled stored value
                            airflowDataRepository.CCFM2_A2 = Half.GetWord(System.ConstantStorage.RoundToNearestHalf(dA2 / Math.Pow(2, 15)));
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A3")?.Value, out dA3))
                        {
                            // convert from cfm to scaled stored value
                            airflowDataRepository.CCFM2_A3 = Half.GetWord(System.ConstantStorage.RoundToNearestHalf(dA3 / Math.Pow(2, 15)));
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A4")?.Value, out dA4))
                        {
                            // convert from cfm to scaled stored value
                            airflowDataRepository.CCFM2_A4 = Half.GetWord(System.ConstantStorage.RoundToNearestHalf(dA4 / Math.Pow(2, 15)));
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A5")?.Value, out dA5))
                        {
                            // convert from cfm to scaled stored value
                            airflowDataRepository.CCFM2_A5 = Half.GetWord(System.ConstantStorage.RoundToNearestHalf(dA5 / Math.Pow(2, 15)));
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A6")?.Value, out dA6))
                        {
                            // convert from cfm to scaled stored value
                            airflowDataRepository.CCFM2_A6 = Half.GetWord(System.ConstantStorage.RoundToNearestHalf(dA6 / Math.Pow(2, 15)));
                        }
                    }
                    else if(airflowDataRepository.AlgorithmVersion == AlgorithmVersionEnum.CCFM2)
                    {
                        // V2 file format
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A0")?.Value, out dA0))
                        {
                            // Schema 2 files with CCFM2 hold constants unscaled, so each parsed
                            // value is copied directly. Missing or unparsable ones keep the
                            // current value.
                            airflowDataRepository.CCFM2_A0 = dA0;
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A1")?.Value, out dA1))
                        {
                            airflowDataRepository.CCFM2_A1 = dA1;
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A2")?.Value, out dA2))
                        {
                            airflowDataRepository.CCFM2_A2 = dA2;
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A3")?.Value, out dA3))
                        {
                            airflowDataRepository.CCFM2_A3 = dA3;
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A4")?.Value, out dA4))
                        {
                            airflowDataRepository.CCFM2_A4 = dA4;
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A5")?.Value, out dA5))
                        {
                            airflowDataRepository.CCFM2_A5 = dA5;
                        }
                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A6")?.Value, out dA6))
                        {
                            airflowDataRepository.CCFM2_A6 = dA6;
                        }
                    }
                    else
                    {
                        // When the repository isn't on CCFM2, the file decides the algorithm. It
                        // is set to CCFM2 and stays there only if A0 parses and is nonzero, in
                        // which case A0–A6 are stored unscaled whatever the schema version. A
                        // missing, unparsable or zero A0 switches to CCFM1 and reads A1–A4 into
                        // the CCFM1 fields. For example, A0 = 0 with A1–A4 present yields CCFM1
                        // with those four constants.
                        airflowDataRepository.AlgorithmVersion = AlgorithmVersionEnum.CCFM2; //algor CCFM2

                        if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A0")?.Value, out dA0) && dA0 != 0)
                        {
                            airflowDataRepository.CCFM2_A0 = dA0;
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A1")?.Value, out dA1))
                            {
                                airflowDataRepository.CCFM2_A1 = dA1;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A2")?.Value, out dA2))
                            {
                                airflowDataRepository.CCFM2_A2 = dA2;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A3")?.Value, out dA3))
                            {
                                airflowDataRepository.CCFM2_A3 = dA3;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A4")?.Value, out dA4))
                            {
                                airflowDataRepository.CCFM2_A4 = dA4;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A5")?.Value, out dA5))
                            {
                                airflowDataRepository.CCFM2_A5 = dA5;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A6")?.Value, out dA6))
                            {
                                airflowDataRepository.CCFM2_A6 = dA6;
                            }
                        }
                        else
                        {
                            airflowDataRepository.AlgorithmVersion = AlgorithmVersionEnum.CCFM1;

                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A1")?.Value, out dA1))
                            {
                                airflowDataRepository.CCFM1_A1 = dA1;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A2")?.Value, out dA2))
                            {
                                airflowDataRepository.CCFM1_A2 = dA2;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A3")?.Value, out dA3))
                            {
                                airflowDataRepository.CCFM1_A3 = dA3;
                            }
                            if (double.TryParse(dataSetRoot.Element("CalculatedConstants").Element("A4")?.Value, out dA4))
                            {
                                airflowDataRepository.CCFM1_A4 = dA4;
                            }
                        }
                        
                    }
                }

                // A step with no Point elements counts as a failure, even when everything else was
                // read.
                if (data.Count == 0) return false; // nothing usable in the file

            }
            catch
            {
                // Any exception is swallowed, so callers see only false and never the reason.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the header of one session file and returns it as the only element of an ArrayList.
        /// Load errors surface as ApplicationException from GetSessionInfoFromFile.
        /// </summary>
        public ArrayList GetSessionInfos(string fileName)
        {
            ArrayList lfiles = new ArrayList();
            ArrayList lInfo = new ArrayList();

            Info oInfo = new Info();

            oInfo = GetSessionInfoFromFile(fileName);
            lInfo.Add(oInfo);

            return lInfo;
        }

        /// <summary>
        /// Builds an Info from the Session/Info elements of a session file. Every matching element
        /// is applied in turn, so with several, the later ones overwrite fields. With none, the
        /// Info is returned with its constructor defaults.
        /// </summary>
        private Info GetSessionInfoFromFile(string filename)
        {
            Info oInfo = new Info();
            XmlDocument oSessionDoc = new XmlDocument();

            try
            {
                oSessionDoc.Load(filename);
            }
            catch (Exception e)
            {
                // A load failure is rethrown as ApplicationException carrying the original message
                // as its only detail.
                throw (new ApplicationException(e.Message));
            }

            foreach (XmlNode oNode in oSessionDoc.SelectNodes("Session/Info"))
            {
                // Each field sits in its own try, so a missing element only leaves that field at
                // its default and the remaining fields are still read.
                try
                {
                    if (oNode["Name"] != null)
                        oInfo.Name = oNode["Name"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }

                try
                {
                    // Horsepower, DirectionOfRotation, CutbackSlope and MotorProductType are read
                    // without a null check. A missing element throws NullReferenceException here,
                    // and the catch keeps the default.
                    oInfo.Horsepower = GetHorsepower(oNode["Horsepower"].InnerText);
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }

                try
                {
                    if (oNode["SerialNumber"] != null)
                        oInfo.SerialNumber = oNode["SerialNumber"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }

                try
                {
                    if (oNode["SystemID"] != null)
                        oInfo.SystemID = oNode["SystemID"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }


                try
                {
                    oInfo.DirectionOfRotation = this.DirectionOfRotation(oNode["DirectionOfRotation"].InnerText);
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["LastEdited"] != null)
                        oInfo.LastEdited = oNode["LastEdited"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["EditedBy"] != null)
                        oInfo.EditedBy = oNode["EditedBy"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["Workstation"] != null)
                        oInfo.Workstation = oNode["Workstation"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["WheelSize"] != null)
                        oInfo.WheelSize = oNode["WheelSize"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["GeneralDescription"] != null)
                        oInfo.GeneralDescription = oNode["GeneralDescription"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["OutletDuctDims"] != null)
                        oInfo.OutletDuctDims = oNode["OutletDuctDims"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["BlowerScrollDesc"] != null)
                        oInfo.BlowerScrollDesc = oNode["BlowerScrollDesc"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["MotorModelNumber"] != null)
                        oInfo.MotorModelNumber = oNode["MotorModelNumber"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["Voltage"] != null)
                        oInfo.Voltage = oNode["Voltage"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["BlowerCharData"] != null)
                        oInfo.BlowerCharData = oNode["BlowerCharData"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["BlowerID"] != null)
                        oInfo.BlowerID = oNode["BlowerID"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["CutbackSpeed"] != null)
                        oInfo.CutbackSpeed = oNode["CutbackSpeed"].InnerText;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    oInfo.CutbackSlope = this.CutbackSlope(oNode["CutbackSlope"].InnerText);
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    ProductTypes pt;
                    // Enum.TryParse accepts a member name or a numeric string; text it can't parse
                    // leaves the default.
                    if (Enum.TryParse(oNode["MotorProductType"].InnerText, out pt))
                        oInfo.MotorProductType = pt;
                }
                catch (NullReferenceException)
                {
                    //defualt value set in info
                }
                try
                {
                    if (oNode["AlgorithmVersion"] != null)
                    {
                        // Stored as a plain int; non-numeric text leaves the default.
                        if (int.TryParse(oNode["AlgorithmVersion"].InnerText, out int i))
                            oInfo.AlgorithmVersion = i;
                    }
                }
                catch (NullReferenceException)
                {
                    //default value set in info
                }
            }

            return oInfo;
        }
        
        /// <summary>
        /// Maps the saved member name to HorsePower by exact, case-sensitive match; null or any
        /// other text gives UnSet.
        /// </summary>
        private DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower GetHorsepower(string value)
        {
            switch ((value ?? ""))
            {
                case "One":
                    return MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.One;
                case "OneHalf":
                    return MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneHalf;
                case "OneThird":
                    return MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneThird;
                case "ThreeQuarter":
                    return MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.ThreeQuarter;
                case "OneExtraSpecial":
                    return MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.OneExtraSpecial;
                default:
                    return MotorProgram.Infrastructure.Models.MotorMemory.HorsePower.Unknown;
            }
        }

        /// <summary>
        /// Only an exact "CW" gives Clockwise. "CCW", null and any other text all give
        /// CounterClockwise.
        /// </summary>
        private RotationDirection DirectionOfRotation(string value)
        {
            switch ((value ?? ""))
            {
                case "CW":
                    return RotationDirection.CW;
                case "CCW":
                    return RotationDirection.CCW;
                default:
                    return RotationDirection.CCW;
            }
        }

        /// <summary>
        /// Matches the exact, case-sensitive member names. Anything else, including null, falls
        /// back to FiveHundredths, the same result as the first case.
        /// </summary>
        private Info.CutbackSlopeOptions CutbackSlope(string value)
        {
            switch ((value ?? ""))
            {
                case "FiveHundredths":
                    return Info.CutbackSlopeOptions.FiveHundredths;
                case "OneTenth":
                    return Info.CutbackSlopeOptions.OneTenth;
                case "FifteenHundredths":
                    return Info.CutbackSlopeOptions.FifteenHundredths;
                case "TwoTenths":
                    return Info.CutbackSlopeOptions.TwoTenths;
                case "TwentyFiveHundredths":
                    return Info.CutbackSlopeOptions.TwentyFiveHundredths;
                case "ThreeTenths":
                    return Info.CutbackSlopeOptions.ThreeTenths;
                case "ThirtyFiveHundredths":
                    return Info.CutbackSlopeOptions.ThirtyFiveHundredths;
                case "FourTenths":
                    return Info.CutbackSlopeOptions.FourTenths;
                case "FourtyFiveHundredths":
                    return Info.CutbackSlopeOptions.FourtyFiveHundredths;
                case "FiveTenths":
                    return Info.CutbackSlopeOptions.FiveTenths;
                case "FiftyFiveHundredths":
                    return Info.CutbackSlopeOptions.FiftyFiveHundredths;
                case "SixTenths":
                    return Info.CutbackSlopeOptions.SixTenths;
                case "EightTenths":
                    return Info.CutbackSlopeOptions.EightTenths;
                case "OnePercent":
                    return Info.CutbackSlopeOptions.OnePercent;
                case "OnePointTwo":
                    return Info.CutbackSlopeOptions.OnePointTwo;
                case "OnePointFour":
                    return Info.CutbackSlopeOptions.OnePointFour;
                case "OnePointSix":
                    return Info.CutbackSlopeOptions.OnePointSix;
                case "OnePointEight":
                    return Info.CutbackSlopeOptions.OnePointEight;
                case "TwoPercent":
                    return Info.CutbackSlopeOptions.TwoPercent;
                case "TwoPointTwo":
                    return Info.CutbackSlopeOptions.TwoPointTwo;
                case "TwoPointFour":
                    return Info.CutbackSlopeOptions.TwoPointFour;
                case "TwoPointSix":
                    return Info.CutbackSlopeOptions.TwoPointSix;
                case "TwoPointEight":
                    return Info.CutbackSlopeOptions.TwoPointEight;
                case "OneHundred":
                    return Info.CutbackSlopeOptions.OneHundred;
                default:
                    return Info.CutbackSlopeOptions.FiveHundredths;
            }
        }

        /// <summary>
        /// Lists the full paths of files matching *.MELVAVEL_AFSession directly in the directory,
        /// without searching subfolders. Any error, such as a missing directory, is rethrown as
        /// ApplicationException with the original message.
        /// </summary>
        private ArrayList ListFileNames(string directory)
        {
            var lfiles = new ArrayList();

            try
            {
                var dir = new DirectoryInfo(directory);

                foreach (var file in dir.GetFiles("*.MELVAVEL_AFSession"))
                    lfiles.Add(file.FullName);

                return lfiles;
            }
            catch (Exception e)
            {
                throw (new ApplicationException(e.Message));
            }
        }

        /// <summary>
        /// Writes the session as XML to Path/Info.Name.MELVAVEL_AFSession. File.CreateText truncates an
        /// existing file, so a session with the same name is replaced. Info.Name must therefore be
        /// valid in a file name.
        /// </summary>
        public void Save(Session oSession, string Path)
        {
            using (StreamWriter oWriter = File.CreateText(System.IO.Path.Combine(Path, oSession.Info.Name + ".MELVAVEL_AFSession")))
            {
                var oSerializer = new XmlSerializer(oSession.GetType());
                oSerializer.Serialize(oWriter, oSession);
            }
        }

        /// <summary>
        /// Info.Name is passed without an extension because Deserialize appends .MELVAVEL_AFSession,
        /// matching the name Save writes.
        /// </summary>
        public Session Load(Info Info, string path)
        {
            return this.Deserialize(System.IO.Path.Combine(path, Info.Name));
        }

        /// <summary>
        /// Produces the same XML as Save but as a string. Because it goes through a StringWriter,
        /// the XML declaration names utf-16 as its encoding.
        /// </summary>
        public string GetXMLString(Session oSession)
        {
            var oWriter = new StringWriter();
            var oSerializer = new XmlSerializer(oSession.GetType());
            oSerializer.Serialize(oWriter, oSession);
            return oWriter.ToString();
        }

        /// <summary>
        /// Takes the path without extension and appends .MELVAVEL_AFSession itself.
        /// </summary>
        public Session Deserialize(string filename)
        {
            var oSerializer = new XmlSerializer(typeof(Session));
            Session result;
            using (var oXMLReader = new XmlTextReader(new FileStream(filename + ".MELVAVEL_AFSession", FileMode.Open, FileAccess.Read, FileShare.ReadWrite) { Position = 0 }))
            {
                // With no resolver, the reader does not fetch external DTDs or entities referenced by
                // the file.
                oXMLReader.XmlResolver = null;

                result = (Session)oSerializer.Deserialize(oXMLReader);
                oXMLReader.Close();
            }

            return result;
        }

        #region helper functions        

        /// <summary>
        /// Splits one line on commas outside double quotes. The lookahead accepts a comma only when
        /// an even number of quote characters follows it up to the end of the line. Quotes stay in
        /// the fields, so the line "a,b",c yields "a,b" with its quotes, then c.
        /// </summary>
        private string[] ParseCSV(string oneLine)
        {
            var csvParser = new System.Text.RegularExpressions.Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
            return csvParser.Split(oneLine);
        }

        /// <summary>
        /// Case-insensitive containment test that starts searching at the second character. A match
        /// at the very start of findString returns false: with value "ab", "XAB" gives true but
        /// "ABX" gives false.
        /// </summary>
        private bool FindValueInString(string findString, string value)
        {
            findString = findString.ToUpper();
            if (findString.IndexOf(value.ToUpper(), 1) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps whole numbers 0–15 to a fixed 16-color palette. Any other value, including a
        /// fraction such as 2.5, returns Black, as 0 does.
        /// </summary>
        private System.Drawing.Color QBColor(double value)
        {
            try
            {
                switch (value)
                {
                    case 0:
                        return System.Drawing.Color.Black;
                    case 1:
                        return System.Drawing.Color.Blue;
                    case 2:
                        return System.Drawing.Color.Green;
                    case 3:
                        return System.Drawing.Color.Cyan;
                    case 4:
                        return System.Drawing.Color.Red;
                    case 5:
                        return System.Drawing.Color.Magenta;
                    case 6:
                        return System.Drawing.Color.Yellow;
                    case 7:
                        return System.Drawing.Color.White;
                    case 8:
                        return System.Drawing.Color.Gray;
                    case 9:
                        return System.Drawing.Color.LightBlue;
                    case 10:
                        return System.Drawing.Color.LightGreen;
                    case 11:
                        return System.Drawing.Color.LightCyan;
                    case 12:
                        return System.Drawing.Color.DeepPink;
                    case 13:
                        return System.Drawing.Color.Pink;
                    case 14:
                        return System.Drawing.Color.LightYellow;
                    case 15:
                        return System.Drawing.Color.WhiteSmoke;
                }

                return System.Drawing.Color.Black;
            }
            catch (Exception)
            {
                return System.Drawing.Color.Black;
            }
        }

        #endregion
    }

    /// <summary>
    /// Stateless conversions between engineering units and raw scaled values.
    /// </summary>
    public static class Scaling
    {
        /// <summary>
        /// 655.35 is 65535/100, so a torque of 0–100 percent spans 0–65535.
        /// </summary>
        public const double TorqueScale = 655.35;
        /// <summary>
        /// A plain multiply: 1000 rpm becomes 22000.
        /// </summary>
        public const double SpeedScale = 22;

        public static double Speed(double rpm)
        {
            return rpm * SpeedScale;
        }

        /// <summary>
        /// Scales cfm so that maxAirflow maps to 65535: with maxAirflow 1500, 750 cfm gives
        /// 32767.5. A zero maxAirflow gives infinity or NaN, since this is double division.
        /// </summary>
        public static double Airflow(double cfm, double maxAirflow)
        {
            return cfm * 65535 / maxAirflow;
        }

        public static double Torque(double torquePercent)
        {
            // torque is 0 to 100 display as 0 to 65535
            return torquePercent * TorqueScale;
        }

        /// <summary>
        /// Inverse of Torque: 32767.5 gives 50 percent.
        /// </summary>
        public static double TorqueToPercent(double torqueScaled)
        {
            return (torqueScaled / TorqueScale);
        }
    }
}
