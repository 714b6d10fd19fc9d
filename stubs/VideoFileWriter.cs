// Stand-in for AForge.Video.FFMPEG, which no registry serves: it hands the frames to
// Debian's ffmpeg program, which does the real encoding.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Video.FFMPEG
{
    public enum VideoCodec { MPEG4, WMV1, WMV2, MSMPEG4v2, MSMPEG4v3, H263P, FLV1, MPEG2, Raw }

    public class VideoFileWriter : IDisposable
    {
        private Process ffmpeg;

        public void Open(string fileName, int width, int height, int frameRate, VideoCodec codec, int bitRate)
        {
            string name = codec == VideoCodec.MPEG2 ? "mpeg2video" : codec == VideoCodec.Raw ? "rawvideo" : codec.ToString().ToLower();
            ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", $"-y -v error -f rawvideo -pix_fmt bgra -s {width}x{height} -framerate {frameRate} -i - -c:v {name} -b:v {bitRate} \"{fileName}\"") { UseShellExecute = false, RedirectStandardInput = true });
        }

        public void WriteVideoFrame(Bitmap frame)
        {
            BitmapData data = frame.LockBits(new Rectangle(Point.Empty, frame.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            frame.UnlockBits(data);
            ffmpeg.StandardInput.BaseStream.Write(pixels, 0, pixels.Length);
        }

        public void Close()
        {
            ffmpeg.StandardInput.Close();
            ffmpeg.WaitForExit();
            if (ffmpeg.ExitCode != 0)
                throw new Exception("ffmpeg failed");
        }

        /// <summary>
        /// This stub kills ffmpeg if it is still running, so a movie is only finished if Close came
        /// first, whereas AForge's Dispose closes the file.
        /// </summary>
        public void Dispose()
        {
            if (ffmpeg != null && !ffmpeg.HasExited)
                ffmpeg.Kill();
        }
    }
}
