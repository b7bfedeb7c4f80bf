/*
 * A fixed-size dialog that shows and stores three preferences in the executable's appSettings:
 * keep on top ("win"), load clipboard at startup ("clb") and preferred save format ("fmt"). On
 * Load it applies the lang strings and then copies the stored values into the controls. Each
 * control's change handler writes its new value straight back through SaveConfig, so there is no
 * separate apply step and OK only closes the form. Setting a control during loading to a value
 * different from its initial state also fires its handler, which rewrites the value just read.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace qrcode
{
    public class Settings : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private CheckBox chkOnTop;
        private CheckBox chkClipboard;
        private Label labelFormat;
        private RadioButton rbPng;
        private RadioButton rbJpeg;
        private RadioButton rbBitmap;
        private Label labelApp;
        private Label labelImages;

        public Settings()
        {
            InitializeComponent();
            // With no control box the title bar has no close button, so the OK button is the
            // normal way out.
            ControlBox = false;
        }

        private void LoadLanguageStrings()
        {
            Text = lang.settingsTitle;
            labelApp.Text = lang.labelApp;
            chkOnTop.Text = lang.chkOnTop;
            chkClipboard.Text = lang.chkClipboard;
            labelImages.Text = lang.labelImages;
            labelFormat.Text = lang.labelFormat;
            btnOK.Text = lang.btnOK;
        }

        /// <summary>
        /// Opens the config file of the running executable and writes the key by removing any
        /// existing entry and adding it again. It saves the file and refreshes "appSettings" so
        /// that later reads through ConfigurationManager.AppSettings see the new value. Any
        /// exception is swallowed after an error message, so a failed save leaves the control
        /// changed but the file as it was.
        /// </summary>
        private void SaveConfig(string key, string value)
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                if (config.AppSettings.Settings[key] == null)
                {
                    config.AppSettings.Settings.Add(key, value);
                    config.Save();
                    ConfigurationManager.RefreshSection("appSettings");
                }
                else
                {
                    config.AppSettings.Settings.Remove(key);
                    config.AppSettings.Settings.Add(key, value);
                    config.Save();
                    ConfigurationManager.RefreshSection("appSettings");
                }
            }
            catch
            {
                MessageBox.Show(lang.settingsNotSaved, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A missing or unknown value falls back to the defaults: not on top, clipboard off, PNG.
        /// For example, fmt "7" or no fmt entry both select rbPng.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                var windowStart = ConfigurationManager.AppSettings["win"];
                if (windowStart == "0")
                {
                    TopMost = false;
                    chkOnTop.Checked = false;
                }
                else if (windowStart == "1")
                {
                    TopMost = true;
                    chkOnTop.Checked = true;
                }
                else
                {
                    TopMost = false;
                    chkOnTop.Checked = false;
                }
                var clipboardStart = ConfigurationManager.AppSettings["clb"];
                if (clipboardStart == "1")
                {
                    chkClipboard.Checked = true;
                }
                else if (clipboardStart == "0")
                {
                    chkClipboard.Checked = false;
                }
                else
                {
                    chkClipboard.Checked = false;
                }
                var imageFormat = ConfigurationManager.AppSettings["fmt"];
                if (imageFormat == "0")
                {
                    rbPng.Checked = true;
                }
                else if (imageFormat == "1")
                {
                    rbJpeg.Checked = true;
                }
                else if (imageFormat == "2")
                {
                    rbBitmap.Checked = true;
                }
                else
                {
                    rbPng.Checked = true;
                }
            }
            catch
            {
                MessageBox.Show(lang.settingsNotLoaded, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only Checked and Unchecked write a value. Any other state saves nothing. TopMost follows
        /// the box at once, and focus moves back to OK.
        /// </summary>
        private void chkOnTop_CheckedChanged(object sender, EventArgs e)
        {
            switch (chkOnTop.CheckState)
            {
                case CheckState.Checked:
                    SaveConfig("win", "1");
                    TopMost = true;
                    btnOK.Focus();
                    break;
                case CheckState.Unchecked:
                    SaveConfig("win", "0");
                    TopMost = false;
                    btnOK.Focus();
                    break;
            }
        }

        private void chkClipboard_CheckedChanged(object sender, EventArgs e)
        {
            switch (chkClipboard.CheckState)
            {
                case CheckState.Checked:
                    SaveConfig("clb", "1");
                    btnOK.Focus();
                    break;
                case CheckState.Unchecked:
                    SaveConfig("clb", "0");
                    btnOK.Focus();
                    break;
            }
        }

        /// <summary>
        /// Strings are applied before settings, so the texts are in place before the controls get
        /// their stored values.
        /// </summary>
        private void Settings_Load(object sender, EventArgs e)
        {
            LoadLanguageStrings();
            LoadSettings();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both the one losing the check and the
        /// one gaining it. The Checked test lets only the gaining one save. Going from PNG to JPEG,
        /// rbPng fires with Checked false and saves nothing, then rbJpeg fires with true and stores
        /// fmt "1".
        /// </summary>
        private void rbPng_CheckedChanged(object sender, EventArgs e)
        {
            if (rbPng.Checked)
            {
                SaveConfig("fmt", "0");
            }
            btnOK.Focus();
        }

        private void rbJpeg_CheckedChanged(object sender, EventArgs e)
        {
            if (rbJpeg.Checked)
            {
                SaveConfig("fmt", "1");
            }
            btnOK.Focus();
        }

        private void rbBitmap_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBitmap.Checked)
            {
                SaveConfig("fmt", "2");
            }
            btnOK.Focus();
        }

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires their events. The Text values set here are
        /// replaced by LoadLanguageStrings when the form loads.
        /// </summary>
        private void InitializeComponent()
        {
            btnOK = new Button();
            chkOnTop = new CheckBox();
            chkClipboard = new CheckBox();
            labelFormat = new Label();
            rbPng = new RadioButton();
            rbJpeg = new RadioButton();
            rbBitmap = new RadioButton();
            labelApp = new Label();
            labelImages = new Label();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnOK.Location = new System.Drawing.Point(206, 157);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 4;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // chkOnTop
            // 
            chkOnTop.AutoSize = true;
            chkOnTop.Location = new System.Drawing.Point(19, 33);
            chkOnTop.Name = "chkOnTop";
            chkOnTop.Size = new System.Drawing.Size(119, 17);
            chkOnTop.TabIndex = 5;
            chkOnTop.Text = "Keep always on top";
            chkOnTop.UseVisualStyleBackColor = true;
            chkOnTop.CheckedChanged += chkOnTop_CheckedChanged;
            // 
            // chkClipboard
            // 
            chkClipboard.AutoSize = true;
            chkClipboard.Location = new System.Drawing.Point(19, 56);
            chkClipboard.Name = "chkClipboard";
            chkClipboard.Size = new System.Drawing.Size(182, 17);
            chkClipboard.TabIndex = 9;
            chkClipboard.Text = "Load clipboard content at startup";
            chkClipboard.UseVisualStyleBackColor = true;
            chkClipboard.CheckedChanged += chkClipboard_CheckedChanged;
            // 
            // labelFormat
            // 
            labelFormat.AutoSize = true;
            labelFormat.Location = new System.Drawing.Point(16, 102);
            labelFormat.Name = "labelFormat";
            labelFormat.Size = new System.Drawing.Size(111, 13);
            labelFormat.TabIndex = 10;
            labelFormat.Text = "Preferred save format:";
            // 
            // rbPng
            // 
            rbPng.AutoSize = true;
            rbPng.Location = new System.Drawing.Point(23, 118);
            rbPng.Name = "rbPng";
            rbPng.Size = new System.Drawing.Size(48, 17);
            rbPng.TabIndex = 11;
            rbPng.TabStop = true;
            rbPng.Text = "PNG";
            rbPng.UseVisualStyleBackColor = true;
            rbPng.CheckedChanged += rbPng_CheckedChanged;
            // 
            // rbJpeg
            // 
            rbJpeg.AutoSize = true;
            rbJpeg.Location = new System.Drawing.Point(77, 118);
            rbJpeg.Name = "rbJpeg";
            rbJpeg.Size = new System.Drawing.Size(52, 17);
            rbJpeg.TabIndex = 12;
            rbJpeg.TabStop = true;
            rbJpeg.Text = "JPEG";
            rbJpeg.UseVisualStyleBackColor = true;
            rbJpeg.CheckedChanged += rbJpeg_CheckedChanged;
            // 
            // rbBitmap
            // 
            rbBitmap.AutoSize = true;
            rbBitmap.Location = new System.Drawing.Point(135, 118);
            rbBitmap.Name = "rbBitmap";
            rbBitmap.Size = new System.Drawing.Size(57, 17);
            rbBitmap.TabIndex = 13;
            rbBitmap.TabStop = true;
            rbBitmap.Text = "Bitmap";
            rbBitmap.UseVisualStyleBackColor = true;
            rbBitmap.CheckedChanged += rbBitmap_CheckedChanged;
            // 
            // labelApp
            // 
            labelApp.AutoSize = true;
            labelApp.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelApp.Location = new System.Drawing.Point(12, 9);
            labelApp.Name = "labelApp";
            labelApp.Size = new System.Drawing.Size(79, 17);
            labelApp.TabIndex = 15;
            labelApp.Text = "Application";
            // 
            // labelImages
            // 
            labelImages.AutoSize = true;
            labelImages.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelImages.Location = new System.Drawing.Point(12, 80);
            labelImages.Name = "labelImages";
            labelImages.Size = new System.Drawing.Size(52, 17);
            labelImages.TabIndex = 15;
            labelImages.Text = "Images";
            // 
            // Settings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(293, 192);
            Controls.Add(labelImages);
            Controls.Add(labelApp);
            Controls.Add(rbBitmap);
            Controls.Add(rbJpeg);
            Controls.Add(rbPng);
            Controls.Add(labelFormat);
            Controls.Add(chkClipboard);
            Controls.Add(chkOnTop);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Settings";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
            Load += Settings_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
