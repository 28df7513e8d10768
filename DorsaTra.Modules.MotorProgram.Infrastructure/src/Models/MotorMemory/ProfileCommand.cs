/*
 * Represents one serial programming command as header bytes plus a list of parameter bytes. A
 * command is either built empty or parsed from a received byte sequence, and it writes itself as a
 * command XML element. Values are written as plain decimals below schema version 7 and encoded
 * from version 7 on.
 */
using System.Collections.Generic;
using System.Linq;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
	public class ProfileCommand
	{
		public ByteCollection Parameters { get; } = new ByteCollection();

		public byte Command { get; set; }

		/// <summary>
		/// Starts from a base of 2 and adds one for each parameter, so three parameters give 2 + 3
		/// = 5.
		/// </summary>
		public short Size => Parameters.Cast<byte>().Aggregate((short)2, (current, b) => (short) (current + 1));

		public byte Preamble { get; set; }

		public byte ProtocolVersion { get; set; }
		
		public byte SerialLength { get; set; }

		public ProfileCommand()
		{
			Preamble = 0;
			SerialLength = 0;
			ProtocolVersion = 0;
			Command = 0;
			Parameters = new ByteCollection();
		}


		/// <summary>
		/// An empty list leaves every field at zero, and a non-empty one must hold at least five
		/// bytes. Byte 3 is never read, and the last three bytes are left out of the parameters:
		/// with 10 bytes, indexes 5 and 6 become parameters.
		/// </summary>
		public ProfileCommand(IReadOnlyList<byte> commandBytes)
		{
			if (commandBytes.Count <= 0) return;

			Preamble = commandBytes[0];
			SerialLength = commandBytes[1];
			ProtocolVersion = commandBytes[2];
			Command = commandBytes[4];

			for (short i = 5; i <= System.Convert.ToInt16(commandBytes.Count - 1 - 3); i++)
			{
				Parameters.Add(commandBytes[i]);
			}

		}

		public string GetXml(int schemaVer, short indentSpaces = 0)
		{
			var retVal = string.Empty;
			var strSpace = string.Empty;

			for (short i = 0; i < indentSpaces; i++)
			{
				strSpace += " ";
			}

			retVal += strSpace + "<command>" + System.Environment.NewLine;

			var indentSpaces2 = strSpace + "  ";
			// Below version 7 each value is written as plain decimal text, and from version 7 on
			// each value passes through UserMemory.Encode; both branches share the closing
			// parameters line.
			if (schemaVer < 7)
			{
				UserMemory.XMLLine(ref retVal, "cmd", Command.ToString(), System.Convert.ToInt16(indentSpaces + 2));
				UserMemory.XMLLine(ref retVal, "pre", Preamble.ToString(), System.Convert.ToInt16(indentSpaces + 2));
				UserMemory.XMLLine(ref retVal, "len", SerialLength.ToString(), System.Convert.ToInt16(indentSpaces + 2));
				UserMemory.XMLLine(ref retVal, "pv", ProtocolVersion.ToString(), System.Convert.ToInt16(indentSpaces + 2));

				retVal += indentSpaces2 + "<parameters>" + System.Environment.NewLine;
				foreach (byte parameter in Parameters)
				{
					// Parameter lines sit two spaces deeper than the other fields.
					UserMemory.XMLLine(ref retVal, "parameter", parameter.ToString(), System.Convert.ToInt16(indentSpaces + 4));
				}
			}
			else
			{
				UserMemory.XMLLine(ref retVal, "cmd", UserMemory.Encode(Command.ToString()),
					System.Convert.ToInt16(indentSpaces + 2));
				UserMemory.XMLLine(ref retVal, "pre", UserMemory.Encode(Preamble.ToString()),
					System.Convert.ToInt16(indentSpaces + 2));
				UserMemory.XMLLine(ref retVal, "len", UserMemory.Encode(SerialLength.ToString()),
					System.Convert.ToInt16(indentSpaces + 2));
				UserMemory.XMLLine(ref retVal, "pv", UserMemory.Encode(ProtocolVersion.ToString()),
					System.Convert.ToInt16(indentSpaces + 2));

				retVal += indentSpaces2 + "<parameters>" + System.Environment.NewLine;
				foreach (byte parameter in Parameters)
				{
					UserMemory.XMLLine(ref retVal, "parameter", UserMemory.Encode(parameter.ToString()),
						System.Convert.ToInt16(indentSpaces + 4));
				}
			}
			retVal += indentSpaces2 + "</parameters>" + System.Environment.NewLine;

			retVal += strSpace + "</command>" + System.Environment.NewLine;

			return retVal;
		}
	}
}
