using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace QRCode.Tests
{
    /// <summary>
    /// The settings dialog as the example opens it, on a display (xvfb-run). It saves to the config
    /// file of the running program, so each test starts Tests.exe as that program and reads its
    /// Tests.exe.config back.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Runs the dialog, prints what it shows ("error" first if a message box came up, which is
        /// closed so that nothing hangs), makes the change named by args, and presses OK.
        /// </summary>
        public static void Main(string[] args)
        {
            var settings = new qrcode.Settings();
            var controls = settings.Controls;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(form => form != settings).ToList())
                {
                    Console.Write("error ");
                    box.Close();
                }
            };
            settings.Shown += (sender, e) =>
            {
                Console.Write(((CheckBox)controls["chkOnTop"]).Checked + " ");
                Console.Write(controls.OfType<RadioButton>().FirstOrDefault(button => button.Checked)?.Name);
                if (args.Contains("change"))
                {
                    ((CheckBox)controls["chkOnTop"]).Checked = true;
                    ((RadioButton)controls["rbJpeg"]).Checked = true;
                }
                ((Button)controls["btnOK"]).PerformClick();
            };
            timer.Start();
            Application.Run(settings);
        }

        private static readonly string Program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.exe");
        private static readonly string ConfigFile = Program + ".config";

        private static string Saved(string key)
        {
            return XDocument.Load(ConfigFile).Root.Element("appSettings")?.Elements("add")
                .FirstOrDefault(add => (string)add.Attribute("key") == key)?.Attribute("value").Value;
        }

        private static string Start(string args = "")
        {
            var start = new ProcessStartInfo("mono", Program + " " + args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                var shown = process.StandardOutput.ReadToEndAsync();
                Assert.True(process.WaitForExit(30000));
                return shown.Result;
            }
        }

        private static void ClearSaved()
        {
            var config = XDocument.Load(ConfigFile);
            config.Root.Element("appSettings")?.Remove();
            config.Save(ConfigFile);
        }

        [Fact]
        public void ChangesAreSavedAndShownAtTheNextStart()
        {
            ClearSaved();
            Start("change");

            Assert.Equal("1", Saved("win"));
            Assert.Equal("1", Saved("fmt"));
            Assert.Equal("True rbJpeg", Start());
        }

        [Fact]
        public void FirstStartWithNoKeysShowsDefaultsWithoutError()
        {
            ClearSaved();
            Assert.Equal("False rbPng", Start());
        }
    }
}
