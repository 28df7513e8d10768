/*
 * Builds indented XML text line by line in a StringBuilder that callers can pass in and read back.
 * An indent counter, in spaces, is written before each appended line. Opening and closing element
 * calls raise and lower it by four spaces, so they must be called in matched pairs to keep the
 * nesting aligned. Plain text and bare line breaks are added with no indentation.
 */
using System;
using System.Text;

namespace DorsaTra.Utilities.Miscellaneous.Helpers
{
    /// <summary>
    /// A helper class to create and write to an xml file.
    /// </summary>
    public class XmlBuilder
    {
        /// <summary>
        /// Spaces added or removed for each nesting level.
        /// </summary>
        private const short XML_INDENT_SPACES = 4;

        /// <summary>
        /// Current number of leading spaces, starting at the constructor's indentSpaces value.
        /// </summary>
        private short _indent;



        /// <summary>
        /// Initializes a new instance of the <see cref="XmlBuilder" /> class.
        /// </summary>
        /// <param name="destXml">The destination XML.</param>
        /// <param name="indentSpaces">The indent spaces.</param>
        public XmlBuilder(string destXml = "", short indentSpaces = 0) : this(new StringBuilder(destXml), indentSpaces)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlBuilder" /> class.
        /// </summary>
        /// <param name="destXml">The destination XML.</param>
        /// <param name="indentSpaces">The indent spaces.</param>
        public XmlBuilder(StringBuilder destXml, short indentSpaces=0)
        {
            // The builder is kept by reference, so text appended here also shows up in the
            // StringBuilder the caller passed in.
            XmlStringBuilder = destXml;
            _indent = indentSpaces;
        }

        /// <summary>
        /// Gets the indent.
        /// </summary>
        /// <value>
        /// The indent.
        /// </value>
        public short Indent
        {
            get { return _indent; }
        }

        /// <summary>
        /// Returns an XML <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// An XML <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return XmlString;
        }

        /// <summary>
        /// Gets the XML string.
        /// </summary>
        /// <value>
        /// The XML string.
        /// </value>
        public string XmlString { get { return XmlStringBuilder.ToString(); } }

        /// <summary>
        /// Gets the XML string builder.
        /// </summary>
        /// <value>
        /// The XML string builder.
        /// </value>
        public StringBuilder XmlStringBuilder { get; }

        /// <summary>
        /// Adds the indent level.
        /// </summary>
        public void AddIndentLevel()
        {
            // Each call adds four spaces, so two nested opening elements move from 0 to 8 spaces.
            _indent += XML_INDENT_SPACES;
        }

        /// <summary>
        /// Removes the indent level.
        /// </summary>
        public void RemoveIndentLevel()
        {
            // There is no lower bound. An unmatched close call can make _indent negative, and
            // Append(' ', count) throws ArgumentOutOfRangeException for a negative count.
            _indent -= XML_INDENT_SPACES;
        }

        /// <summary>
        /// Appends the XML.
        /// </summary>
        /// <param name="newXml">The new XML.</param>
        public void AppendXml(string newXml)
        {
            // Indentation is written before the text, and AppendLine ends the line so the next
            // call starts fresh.
            XmlStringBuilder.Append(' ', _indent);
            XmlStringBuilder.AppendLine(newXml);
        }

        /// <summary>
        /// Appends the XML element.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public void AppendXmlElement(string name, string value)
        {
            XmlStringBuilder.Append(' ', _indent);
            // For example, name "Id" and value "7" at indent 4 give four spaces followed by
            // <Id>7</Id> and a line break.
            XmlStringBuilder.AppendFormat("<{0}>{1}</{0}>", name, value);
            XmlStringBuilder.AppendLine();
        }

        /// <summary>
        /// Appends the XML open element.
        /// </summary>
        /// <param name="name">The name.</param>
        public void AppendXmlOpenElement(string name)
        {
            AppendXml("<" + name + ">");
            // The indent rises after the tag is written, so the tag sits at its parent's level and
            // its children sit one level deeper.
            AddIndentLevel();
        }

        /// <summary>
        /// Appends the XML close element.
        /// </summary>
        /// <param name="name">The name.</param>
        public void AppendXmlCloseElement(string name)
        {
            // The indent drops before writing, so the closing tag lines up with its opening tag.
            RemoveIndentLevel();
            AppendXml("</" + name + ">");
        }

        public void AppendPlainText(string text)
        {
            // No indent and no line break are added, so the text continues the current line.
            XmlStringBuilder.Append(text);
        }

        public void AppendLine()
        {
            XmlStringBuilder.AppendLine();
        }
    }
}
