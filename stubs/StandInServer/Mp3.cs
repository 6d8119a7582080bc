// Stand-in for the music sites' song files: MPEG-1 Layer III frames generated for a catalog song
// (44100 Hz, stereo, no CRC, silent frames at the requested bit rate, about 10 seconds).
using System;
using System.IO;

namespace StandIn
{
    public static class Mp3
    {
        public const int FrameCount = 383; // 383 * 1152 samples / 44100 Hz = about 10 s

        // MPEG-1 Layer III bit rates in kbps by header index (0 = free, 15 = bad).
        private static readonly int[] Rates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };

        public static bool IsValidRate(int kbps)
        {
            return kbps > 0 && Array.IndexOf(Rates, kbps) > 0;
        }

        public static byte[] Frames(int kbps)
        {
            int index = Array.IndexOf(Rates, kbps);
            var ms = new MemoryStream();
            int baseLength = 144000 * kbps / 44100;
            int step = 144000 * kbps % 44100;
            int carry = 0;
            for (int i = 0; i < FrameCount; i++)
            {
                // A padding byte now and then keeps the average rate exact.
                int padding = 0;
                carry += step;
                if (carry >= 44100)
                {
                    carry -= 44100;
                    padding = 1;
                }
                var frame = new byte[baseLength + padding];
                frame[0] = 0xFF;                                            // sync
                frame[1] = 0xFB;                                            // sync, MPEG-1, Layer III, no CRC
                frame[2] = (byte)((index << 4) | (0 << 2) | (padding << 1)); // bit rate, 44100 Hz, padding
                frame[3] = 0x00;                                            // stereo
                ms.Write(frame, 0, frame.Length);
            }
            return ms.ToArray();
        }
    }
}
