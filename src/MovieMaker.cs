/*
 * Builds a video file from the image files listed in Form1.filenames, using settings held in
 * Form1's static fields and in MovieMakerFramerate. Start hands off to CreateMovie. CreateMovie
 * picks a codec from Form1.MovieCodecGlobal and opens a writer, then scales and writes each image
 * in list order while incrementing Form1.ProgressBarUnitsChanged. Any exception ends the run and
 * is reported in an error dialog.
 */
using System;
using System.Collections.Generic;
using AForge.Video;
using AForge.Video.FFMPEG;
using System.Drawing;
using System.Windows.Forms;


namespace TimeLapseCompiler
{
    public static class MovieMaker
    {

        /// <summary>
        /// Frames per second passed to the writer, so set it before calling Start.
        /// </summary>
        public static int MovieMakerFramerate;
        public static void Start(List<Image> imageListBIG)
        {
            CreateMovie(imageListBIG);
        }

        private static void CreateMovie(List<Image> imageListBIG)
        {
            // The using block disposes the writer even when the catch below handles an error
            // midway.
            using (VideoFileWriter writer = new VideoFileWriter())
            {
                try
                {
                    
                    // Codec strings not matched below, such as "H264", keep this MPEG4 default.
                    VideoCodec codec = VideoCodec.MPEG4;

                    switch (Form1.MovieCodecGlobal)
                    {
                        case "FLV1":
                            codec = VideoCodec.FLV1;
                            break;
                        case "H263P":
                            codec = VideoCodec.H263P;
                            break;
                        case "MPEG2":
                            codec = VideoCodec.MPEG2;
                            break;
                        case "MPEG4":
                            codec = VideoCodec.MPEG4;
                            break;
                        case "MSMPEG4v2":
                            codec = VideoCodec.MSMPEG4v2;
                            break;
                        case "MSMPEG4v3":
                            codec = VideoCodec.MSMPEG4v3;
                            break;
                        case "WMV1":
                            codec = VideoCodec.WMV1;
                            break;
                        case "WMV2":
                            codec = VideoCodec.WMV2;
                            break;
                        case "Raw":
                            codec = VideoCodec.Raw;
                            break;
                    }
                    
                    // The ".avi" extension is always appended, so a name "trip" yields "trip.avi".
                    // Form1.width and Form1.height also size every frame below.
                    writer.Open(Form1.MovieFileName + ".avi", Form1.width, Form1.height, MovieMakerFramerate, codec, Form1.BitRate);

                    foreach (string fileName in Form1.filenames)
                    {
                        using(Image image = Image.FromFile(fileName))
                        {
                            // Stretches each source image to the frame size, so a 4000x3000 photo
                            // becomes 1920x1080 under those settings, without keeping its aspect
                            // ratio.
                            Bitmap bmi = new Bitmap(image, Form1.width, Form1.height);

                            writer.WriteVideoFrame(bmi);
                            bmi.Dispose();
                            bmi = null;
                            // Forces a collection and waits for finalizers after every frame, so
                            // memory from each decoded image is reclaimed before the next one
                            // loads.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            Form1.ProgressBarUnitsChanged++;
                        }
                        
                    }
                    writer.Close();
                }
                catch (Exception e)
                {
                    // Errors from opening the writer, reading an image file or writing a frame all
                    // land here and stop the remaining frames.
                    MessageBox.Show("There was an error in Your settings and the movie could not be created!\nPlease do not use special characters in the Movie Name, and make sure the resolution settings are correct!\n" + e.Message, "Error creating Movie", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                
            }
        }

    }
}
