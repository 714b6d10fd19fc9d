/*
 * Builds a window for picking picture files and movie settings, then hands the work to MovieMaker
 * on a new thread. The settings travel through the public static fields, which the click handler
 * fills just before the thread starts. Progress comes back through ProgressBarUnitsChanged, which
 * a timer copies into the bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace TimeLapseCompiler
{
    public class Form1 : Form
    {
        public static string MovieCodecGlobal, MovieFileName;
        public static int width, height, BitRate, ProgressBarUnitsChanged;
        public static List<string> filenames;

        ListBox pictures = new ListBox { Dock = DockStyle.Fill };
        TextBox movieName = new TextBox { Text = "movie" };
        NumericUpDown widthBox = Number(640), heightBox = Number(480), framerateBox = Number(25), bitRateBox = Number(4000000);
        ComboBox codecBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };

        public Form1()
        {
            Text = "TimeLapseCompiler";
            Size = new Size(700, 460);
            // DropDownList lets the user pick only these names, which are spelled as the
            // VideoCodec members are.
            codecBox.Items.AddRange(new[] { "FLV1", "H263P", "MPEG2", "MPEG4", "MSMPEG4v2", "MSMPEG4v3", "WMV1", "WMV2", "Raw" });
            codecBox.SelectedItem = "MPEG4";
            Button addPictures = new Button { Text = "Add Pictures", AutoSize = true }, createMovie = new Button { Text = "Create Movie", AutoSize = true };
            addPictures.Click += (s, e) =>
            {
                OpenFileDialog dialog = new OpenFileDialog { Multiselect = true };
                if (dialog.ShowDialog() == DialogResult.OK)
                    pictures.Items.AddRange(dialog.FileNames);
            };
            createMovie.Click += CreateMovie_Click;
            FlowLayoutPanel settings = new FlowLayoutPanel { Dock = DockStyle.Left, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            settings.Controls.AddRange(new Control[] { addPictures, Label("Movie name"), movieName, Label("Frame size"), widthBox, heightBox,
                Label("Frame rate"), framerateBox, Label("Bit rate"), bitRateBox, Label("Codec"), codecBox, createMovie });
            // Docking runs in reverse order of adding, so pictures, added first, fills whatever
            // room the left panel and the bottom bar leave.
            Controls.AddRange(new Control[] { pictures, settings, progressBar });
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Enabled = true };
            // The tick runs on the UI thread every 100 ms by default, so the worker only writes
            // the static counter and never touches the bar.
            timer.Tick += (s, e) => progressBar.Value = ProgressBarUnitsChanged;
        }

        /// <summary>
        /// The default Maximum of 100 is too small for values such as 640 or 4000000, and the
        /// initializer sets Maximum before Value because the other order would throw.
        /// </summary>
        static NumericUpDown Number(int value) => new NumericUpDown { Maximum = int.MaxValue, Value = value };

        static Label Label(string text) => new Label { Text = text, AutoSize = true };

        void CreateMovie_Click(object sender, EventArgs e)
        {
            MovieFileName = movieName.Text;
            width = (int)widthBox.Value;
            height = (int)heightBox.Value;
            BitRate = (int)bitRateBox.Value;
            MovieMaker.MovieMakerFramerate = (int)framerateBox.Value;
            MovieCodecGlobal = (string)codecBox.SelectedItem;
            // A copy, so pictures added while the movie is built do not change this run.
            filenames = pictures.Items.Cast<string>().ToList();
            ProgressBarUnitsChanged = 0;
            progressBar.Maximum = filenames.Count;
            // A separate foreground thread keeps the window responsive, and it keeps the process
            // alive until it ends even if the window is closed.
            new Thread(() => MovieMaker.Start(new List<Image>())).Start();
        }
    }
}
