using System;
using System.Linq;
using System.Xml.Linq;
using DorsaTra.Modules.MotorProgram.Helpers;
using Xunit;

namespace Screens.Tests
{
    /// <summary>
    /// The factory programmer's error label (MotorProgramModuleBase.PrintErrorLabel/PrintErrorLabelToFile): the
    /// helper fills the label templates shipped beside the program. (The label editor service that turns the XML into
    /// the printed picture names WPF types in its signatures and cannot load without WPF, so the filled XML is read as
    /// the label picture's serialized form.)
    /// </summary>
    public class ErrorLabelTests
    {
        [Fact]
        public void ErrorLabelTemplates_AreFilledWithTheMessageAndSerialNumber()
        {
            // The templates are read from the working folder, which is the program's folder when it runs.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            var upright = XElement.Parse(LabelEditorHelper.GenerateErrorLabelXml("Motor not found", "4ZK1QX"));
            var rotated = XElement.Parse(LabelEditorHelper.GenerateRotatedErrorLabelXml("Motor not found", "4ZK1QX"));

            foreach (var label in new[] { upright, rotated })
            {
                Assert.Equal("DrawablePicture", label.Name.LocalName);
                Assert.Equal(new[] { "Motor not found", "4ZK1QX" }, label.Descendants("DrawableText").Select(t => (string)t.Attribute("Text")));
            }
            Assert.Equal(new[] { "400", "415" }, upright.Descendants("DrawableText").Select(t => (string)t.Attribute("MaxWidth")));
        }
    }
}
