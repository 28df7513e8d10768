/*
 * One read-verify rule loaded into the Aldaza device: the device compares the tag byte at Address,
 * under Mask, with the values by the operation Op, and may depend on the rule at index Dependency.
 */
namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public class AldazaVerification
    {
        public int Index { get; set; }

        public ushort Address { get; set; }

        /// <summary>
        /// Two comparison bytes.
        /// </summary>
        public byte[] Comparison { get; set; }

        public byte Dependency { get; set; }

        public byte Value0 { get; set; }

        public byte Value1 { get; set; }

        public byte Value2 { get; set; }

        public byte Value3 { get; set; }

        public byte Op { get; set; }

        public byte Mask { get; set; }
    }
}
