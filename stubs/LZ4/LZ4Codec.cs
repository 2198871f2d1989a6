// Replacement for the parts of the lz4 library that src/LZ4/Services was written against (the
// library is not served): the service interface and the codec routines, handing the block
// format on to the K4os.Compression.LZ4 package.
using System;
using LZ4.Services;
using K4osLZ4 = K4os.Compression.LZ4;

namespace LZ4s { }

namespace LZ4
{
    internal interface ILZ4Service
    {
        string CodecName { get; }
        int Encode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength);
        int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength);
        int EncodeHC(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength);
    }

    public static class LZ4Codec
    {
        const int HeaderSize = 8;
        static readonly ILZ4Service Service = IntPtr.Size == 8 ? (ILZ4Service)new Safe64LZ4Service() : new Safe32LZ4Service();

        static int Encode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, K4osLZ4.LZ4Level level)
        {
            int length = K4osLZ4.LZ4Codec.Encode(input, inputOffset, inputLength, output, outputOffset, outputLength, level);
            if (length < 0) throw new ArgumentException("Output buffer is too small");
            return length;
        }

        static int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
        {
            int length = K4osLZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, outputOffset, outputLength);
            if (length < 0 || (knownOutputLength && length != outputLength)) throw new ArgumentException("LZ4 block is corrupted, or the output length is wrong");
            return length;
        }

        public static int Encode32(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return Encode(input, inputOffset, inputLength, output, outputOffset, outputLength, K4osLZ4.LZ4Level.L00_FAST);
        }

        public static int Encode64(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return Encode(input, inputOffset, inputLength, output, outputOffset, outputLength, K4osLZ4.LZ4Level.L00_FAST);
        }

        public static int Encode32HC(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return Encode(input, inputOffset, inputLength, output, outputOffset, outputLength, K4osLZ4.LZ4Level.L09_HC);
        }

        public static int Encode64HC(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength)
        {
            return Encode(input, inputOffset, inputLength, output, outputOffset, outputLength, K4osLZ4.LZ4Level.L09_HC);
        }

        public static int Decode32(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
        {
            return Decode(input, inputOffset, inputLength, output, outputOffset, outputLength, knownOutputLength);
        }

        public static int Decode64(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
        {
            return Decode(input, inputOffset, inputLength, output, outputOffset, outputLength, knownOutputLength);
        }

        /// <summary>A header with the input's length and the block's length, then the block.</summary>
        public static byte[] Wrap(byte[] input)
        {
            var buffer = new byte[HeaderSize + K4osLZ4.LZ4Codec.MaximumOutputSize(input.Length)];
            int length = Service.Encode(input, 0, input.Length, buffer, HeaderSize, buffer.Length - HeaderSize);
            BitConverter.GetBytes(input.Length).CopyTo(buffer, 0);
            BitConverter.GetBytes(length).CopyTo(buffer, 4);
            // This stub always keeps the LZ4 block, whereas the lz4 library stores the input
            // uncompressed when the block is no shorter than it.
            Array.Resize(ref buffer, HeaderSize + length);
            return buffer;
        }

        public static byte[] Unwrap(byte[] input)
        {
            if (input.Length < HeaderSize) throw new ArgumentException("Input is not a wrapped LZ4 block");
            int outputLength = BitConverter.ToInt32(input, 0), length = BitConverter.ToInt32(input, 4);
            if (outputLength < 0 || length < 0 || HeaderSize + length > input.Length) throw new ArgumentException("Input is not a wrapped LZ4 block");
            var output = new byte[outputLength];
            // This stub always decodes, whereas the lz4 library copies the stored bytes as they
            // are when the stored length is at least the original length.
            Service.Decode(input, HeaderSize, length, output, 0, outputLength, true);
            return output;
        }
    }
}
