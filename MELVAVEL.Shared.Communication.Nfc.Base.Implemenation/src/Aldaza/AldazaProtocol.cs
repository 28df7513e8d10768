/*
 * Builds checksummed command frames for the Aldaza device and recognizes its replies. A frame
 * is the 0x02 prefix, the command byte, a big-endian 16-bit length, the data and two checksum
 * bytes. The IIntegrityVerification service, taken from the service locator, writes those two
 * bytes in place. Replies are matched by prefix and command byte only.
 */
using DorsaTra.Utilities.IntegrityVerification;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELVAVEL.Shared.Comm.Nfc.Aldaza.Implementation
{
    public class AldazaProtocol
    {
        private IIntegrityVerification _integrityVerification;

        public Byte CMD_PREFFIX { get { return 0x02; } }        //for commands send to MELVAVEL-100

        public Byte[] BuildRequest( AldazaCommCommand cmdId)
        {
            return BuildRequest( cmdId, new Byte[0]);
        }

        public Byte[] BuildRequest( AldazaCommCommand cmdId, Byte[] data)
        {
            // High byte first; the byte casts keep only the low 16 bits, so 258 data bytes give
            // 0x01 then 0x02.
            Byte[] lenHigh = new Byte[] { (Byte)(data.Length >> 8) };
            Byte[] lenLow = new Byte[] { (Byte)(data.Length & 0xFF) };
            List<Byte> buffer0 = new List<Byte>() { (Byte)cmdId, lenHigh[0], lenLow[0] };
            buffer0.AddRange(data);
            buffer0.AddRange(new List<Byte> { 0x00, 0x00 });      //checksum placeholder

            Byte[] buffer = buffer0.ToArray();
            List<Byte> request = new List<Byte>() { CMD_PREFFIX };
            // data.Length+2 is the index of the last data byte, so the checksum fills the two
            // placeholders: 2 data bytes give a 7-byte buffer, offset 4, checksum at 5 and 6.
            request.AddRange(ComputeChecksum(buffer, data.Length+2).ToList());
            return request.ToArray();
        }

        /// <summary>
        /// The header carries the caller's length instead of data.Length, while buffer.Length-3
        /// still points at the last data byte.
        /// </summary>
        public Byte[] BuildRequest(AldazaCommCommand cmdId, Byte[] data, Int32 length)
        {
            Byte[] lenHigh = new Byte[] { (Byte)(length >> 8) };
            Byte[] lenLow = new Byte[] { (Byte)(length & 0xFF) };
            List<Byte> buffer0 = new List<Byte>() { (Byte)cmdId, lenHigh[0], lenLow[0] };
            buffer0.AddRange(data);
            buffer0.AddRange(new List<Byte> { 0x00, 0x00 });      //checksum placeholder

            Byte[] buffer = buffer0.ToArray();
            List<Byte> request = new List<Byte>() { CMD_PREFFIX };
            request.AddRange(ComputeChecksum(buffer, buffer.Length-3).ToList());
            return request.ToArray();
        }

        public Boolean IsResponseToCommand(Byte[] rsp, AldazaCommCommand cmdId)
        {
            if( rsp == null || rsp.Length < 2)
            {
                return false;
            }
            return (rsp[0] == CMD_PREFFIX) && (rsp[1] == (Byte)cmdId);
        }

        Byte[] ComputeChecksum(Byte[] buffer, Int32 bufferEndOffset)
        {
            // Writes both checksum bytes into the buffer through ref, so the returned array is the
            // input array.
            IntegrityVerification.ComputeChecksum(buffer, bufferEndOffset, ref buffer[bufferEndOffset + 1], ref buffer[bufferEndOffset+2]);
            return buffer;
        }

        private IIntegrityVerification IntegrityVerification
        {
            get
            {
                if (_integrityVerification == null)
                {
                    // Resolved on first use, so ServiceLocator.Current must be set before the
                    // first request is built.
                    _integrityVerification = ServiceLocator.Current.GetInstance<IIntegrityVerification>();
                }
                return _integrityVerification;
            }
        }

    }
}
