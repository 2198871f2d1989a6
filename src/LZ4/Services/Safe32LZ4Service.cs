/*
 * Exposes the 32-bit safe routines of the LZ4s codec through ILZ4Service. Each method hands every
 * argument on unchanged and returns the codec's result, and CodecName returns a fixed label for
 * this variant.
 */
using LZ4s;

namespace LZ4.Services
{
    internal class Safe32LZ4Service : ILZ4Service
    {
        public string CodecName
        {
            get { return "Safe 32"; }
        }

        public int Encode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return LZ4Codec.Encode32(input, inputOffset, inputLength, output, outputOffset, outputLength);
        }
        /// <summary>
        /// The knownOutputLength flag is passed through untouched, so its effect is decided
        /// entirely inside Decode32.
        /// </summary>
        public int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
        {
            return LZ4Codec.Decode32(input, inputOffset, inputLength, output, outputOffset, outputLength, knownOutputLength);
        }
        /// <summary>
        /// Same buffer contract as Encode, routed to the high-compression 32-bit encoder.
        /// </summary>
        public int EncodeHC(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return LZ4Codec.Encode32HC(input, inputOffset, inputLength, output, outputOffset, outputLength);
        }
    }
}
