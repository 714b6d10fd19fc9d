/*
 * Builds real movies through MovieMaker.Start by saving blank PNG pictures to a fresh temporary
 * folder and filling Form1's static settings, then reads the finished file as bytes. The
 * assertions look at the AVI header and at the codec tag inside the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using TimeLapseCompiler;
using Xunit;

public class MovieMakerTests
{
    private static byte[] MakeMovie(string codec, int pictures)
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        Form1.filenames = new List<string>();
        for (int i = 0; i < pictures; i++)
        {
            string file = Path.Combine(folder, i + ".png");
            // Pictures 100 + i wide differ from each other and from the 64x48 frame, so the header
            // must report the set size rather than any picture's size.
            using (Bitmap picture = new Bitmap(100 + i, 30))
                picture.Save(file);
            Form1.filenames.Add(file);
        }
        Form1.MovieFileName = Path.Combine(folder, "movie");
        Form1.MovieCodecGlobal = codec;
        Form1.width = 64;
        Form1.height = 48;
        Form1.BitRate = 400000;
        Form1.ProgressBarUnitsChanged = 0;
        MovieMaker.MovieMakerFramerate = 25;
        MovieMaker.Start(new List<Image>());
        // The test expects MovieMaker to add .avi to the given name.
        return File.ReadAllBytes(Form1.MovieFileName + ".avi");
    }

    [Fact]
    public void EachPictureBecomesOneFrameOfTheFrameSize()
    {
        byte[] movie = MakeMovie("MPEG4", 3);
        // The AVI main header: frame count, width, height.
        Assert.Equal(new[] { 3, 64, 48 }, new[] { BitConverter.ToInt32(movie, 48), BitConverter.ToInt32(movie, 64), BitConverter.ToInt32(movie, 68) });
        Assert.Equal(3, Form1.ProgressBarUnitsChanged);
    }

    [Fact]
    public void CodecIsChosenByNameAndAnUnlistedNameKeepsMpeg4()
    {
        Assert.Contains("WMV2", Encoding.ASCII.GetString(MakeMovie("WMV2", 1)));
        Assert.Contains("FMP4", Encoding.ASCII.GetString(MakeMovie("HEVC", 1)));
    }
}
