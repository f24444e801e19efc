using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IXVEVO.Libraries.TextLog;

namespace SoftwareDownloadManager
{
    public partial class formAbout : Form
    {
        private bool m_bSplashMode = true;
        /// <summary>
        /// Seconds the splash stays up; converted to the timer interval, so 5 becomes 5000 ms. A
        /// value of 0 or less makes the Interval assignment throw, which is logged and skips the
        /// rest of the window setup.
        /// </summary>
        private int m_iSplashTimeout = 5; // seconds
        /// <summary>
        /// Splash picture with the version digits drawn in, built by AddVersionToImage. If it stays
        /// null, Paint falls back to the plain splash image.
        /// </summary>
        private Bitmap m_Bitmap;
        /// <summary>
        /// Set only by the LogClass constructor; every handler below logs through it.
        /// </summary>
        private LogClass m_logClass;

        public bool SplashMode
        {
            get
            {
                return m_bSplashMode;
            }
            set
            {
                // Setting AboutMode also writes this field, storing the opposite of the value
                // given.
                m_bSplashMode = value;
            }
        }

        public bool AboutMode
        {
            get
            {
                return !m_bSplashMode;
            }
            set
            {
                m_bSplashMode = !value;
            }
        }

        public int SplashTimeout
        {
            get
            {
                return m_iSplashTimeout;
            }
            set
            {
                m_iSplashTimeout = value;
            }
        }


        public formAbout()
        {
            InitializeComponent();
        }

        public formAbout(LogClass logClass) : this()
        {
            m_logClass = logClass;
        }

        private void formAbout_Load(object sender, EventArgs e)
        {
            string strMethodName = "formSplash_Load()";

            try
            {
                InitializeFormControls();
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Fires once, SplashTimeout seconds after the splash is set up. The timer is disabled
        /// before Close so it cannot tick again while the form is closing.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            string strMethodName = "timer1_Tick()";

            try
            {
                this.timer1.Enabled = false;
                Close();
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        private void button_Ok_Click(object sender, EventArgs e)
        {
            string strMethodName = "formSplash_Load()";

            try
            {
                Close();
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }

        /// <summary>
        /// Paints over the picture box from its top-left corner, so the bitmap's size must match
        /// the client size set in InitializeFormControls.
        /// </summary>
        private void pictureBox_Display_Paint(object sender, PaintEventArgs e)
        {
            string strMethodName = "pictureBox1_Paint()";
            m_logClass.LogRoutineIn(strMethodName);

            try
            {
                if (null != m_Bitmap)
                {
	                e.Graphics.DrawImage(m_Bitmap, new Point(0, 0));
                }
                else
                {
                    e.Graphics.DrawImage(this.pictureBox_SDM_Picture.Image, new Point(0,0));
                }
            }
            catch (Exception error)
            {
                 m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, error.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        /// <summary>
        /// Order matters: the bitmap must exist before the client size is taken from it, and
        /// centering must come after sizing because it uses the outer Width and Height. If m_Bitmap
        /// is null, its Width throws here; that is logged and the rest of the setup is skipped.
        /// </summary>
        private void InitializeFormControls()
        {
            string strMethodName = "InitializeFormControls()";

            m_logClass.LogRoutineIn(strMethodName);

            try
            {
                AddVersionToImage();    // Needed to create m_Bitmap

                // Kept hidden while the border, size and position change, then shown at the end.
                this.Visible = false;

                // we really only want this form to be on top of the window and no more
                this.TopLevel = true;
                this.BackColor = Color.White;

                if (SplashMode == true)
                {
                    FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                    // this is needed because newer versions of windows have wider borders and it messes up the 
                    // display of our own special format window
                    SetClientSizeCore(m_Bitmap.Width, m_Bitmap.Height);


                    this.pictureBox_Display.SizeMode = PictureBoxSizeMode.AutoSize;
                    this.pictureBox_Display.Dock = DockStyle.Fill;

                    this.panel_Bottom.Visible = false;


                    this.timer1.Interval = SplashTimeout * 1000;  // convert to msec
                    this.timer1.Enabled = true;
                }
                else
                {
                    FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;

                    // this is needed because newer versions of windows have wider borders and it messes up the 
                    // display of our own special format window
                    SetClientSizeCore(m_Bitmap.Width, m_Bitmap.Height);
                    this.panel_Bottom.Visible = true;
                    // Panel is twice the button height and the button is centred in it. For
                    // example, a 23 px button gives a 46 px panel with the button at Top 11.
                    this.panel_Bottom.Height = button_Ok.Height * 2;
                    this.panel_Bottom.BackColor = System.Drawing.Color.White;
                    this.panel_Bottom.Dock = DockStyle.Bottom;         // redundant
                    this.button_Ok.Left = (this.panel_Bottom.Width - this.button_Ok.Width) / 2;
                    this.button_Ok.Top =  (this.panel_Bottom.Height - this.button_Ok.Height) / 2;
                    this.AcceptButton = button_Ok;
                    // this is needed because newer versions of windows have wider borders and it messes up the 
                    // display of our own special format window
                    SetClientSizeCore(m_Bitmap.Width, m_Bitmap.Height + this.panel_Bottom.Height);

                    this.pictureBox_Display.SizeMode = PictureBoxSizeMode.AutoSize;
                    this.pictureBox_Display.Dock = DockStyle.Fill;
                }

                // Centred on the primary screen's working area. For example, a 1920 px wide area
                // and a 302 px wide form give Left 809.
                this.Left = (Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2;
                this.Top =  (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2;

                this.Visible = true;

                DisplayImage();

                m_logClass.LogStatus(string.Format("Splash window dimensions: [{0:d} X {1:d}]", Width, Height));
                m_logClass.LogStatus(string.Format("Splash window client area dimensions: [{0:d} X {1:d}]", ClientSize.Width, ClientSize.Height));
                m_logClass.LogStatus(string.Format("Splash bitmap dimensions: [{0:d} X {1:d}]", pictureBox_SDM_Picture.Width, pictureBox_SDM_Picture.Height));
                m_logClass.LogStatus(string.Format("Splash picture box dimensions: [{0:d} X {1:d}]", pictureBox_Display.Width, pictureBox_Display.Height));
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        /// <summary>
        /// Copies the splash picture into m_Bitmap, draws the program version from a digit sprite
        /// sheet, and writes the SSM.exe version into label1.
        /// </summary>
        private void AddVersionToImage()
        {
            string strMethodName = "AddVersionToImage()";
            m_logClass.LogRoutineIn(strMethodName);

            try
            {
                int iWidth = pictureBox_SDM_Picture.Width;
                int iHeight = pictureBox_SDM_Picture.Height;
                // Clamped only when both width and height exceed 302 x 508; a picture larger in
                // one direction only is kept as it is.
                if (iWidth > 302 && iHeight > 508)
                {
                    m_logClass.LogWarning(string.Format("Splash bitmap dimensions: [{0:d} X {1:d}] are incorrect...", iWidth, iHeight));
                    m_logClass.LogWarning(string.Format("Possible Windows 7 64 bit bug. Adjusting to hardcoded dimensions."));
                    iWidth = 302;
                    iHeight = 508;
                    m_logClass.LogWarning(string.Format("New forced splash bitmap dimensions: [{0:d} X {1:d}]", iWidth, iHeight));
                }
                m_Bitmap = new Bitmap(iWidth, iHeight);
                if (null != m_Bitmap)
                {
                    // draw the background bitmap into m_Bitamp
                    Graphics g = Graphics.FromImage(m_Bitmap);
                    g.Clear(Color.White);
                    g.DrawImage(pictureBox_SDM_Picture.Image, new Point(0, 0));

                    // draw the version number into m_Bitmap
                    // There are built in functions for putting text into a grapics context. BUT, that text has anti-aliasing in the font. So on a white background, the numbers are grey.
                    // There is a way to make a custom palette that EMULATES anti-aliasing but using a white fill, you get text with a "direct edge." It's a little too tricky so the way 
                    // this code works is to draw a picture of the character that was generated to an offscreen bitmap. Then copy that portion of the bitmap into the m_Bitmap.
                    // There are 11 custom characters (.0123456789)
                    string strValue = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                    // Pixel position in m_Bitmap where the first version character is drawn.
                    int x0 = 200;        // so it's centered under the image
                    int y0 = 357;
                    int iWide = 0;
                    int iHigh = 16;
                    Rectangle rectSource;
                    Rectangle rectDest;
                    foreach(Char vChar in strValue)
                    {
                        // Copy it from the picture to the source
                        iWide = (vChar == '.') ? 120 : ((vChar - '0') * 12);
                        rectSource = new Rectangle(iWide, 0, (vChar == '.') ? 8 :  13, iHigh);
                        // Now paste it onto SSM_Picture at x0, y0 scaled the right size
                        iWide = (vChar == '.') ? 8 : 13;
                        rectDest = new Rectangle(x0, y0, iWide, iHigh);
                        g.DrawImage(pictureBox_Digits.Image, rectDest, rectSource, GraphicsUnit.Pixel);
                        // Adjust the Left side of destination to reflect the size of the one just drawn.
                        x0 += iWide - 1;
                    }
                    // populate the SSM version area
                    strValue = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(@"\")) + @"\SSM.exe";
                    FileVersionInfo file = FileVersionInfo.GetVersionInfo(strValue);
                    // Built from the four numeric parts rather than the FileVersion string, so the
                    // label always reads as n.n.n.n.
                    strValue = file.FileMajorPart.ToString() + "." + file.FileMinorPart.ToString() + "." + file.FileBuildPart.ToString() + "." + file.FilePrivatePart.ToString();

                    // The labels are moved onto the picture box so that their Transparent
                    // background shows the splash image. Their Top and Left are then relative to
                    // pictureBox_Display.
                    this.label2.Parent = this.label1.Parent = this.pictureBox_Display;
                    this.label1.BackColor = this.label2.BackColor = Color.Transparent;

                    this.label2.Top = 477;
                    this.label1.Left = 140;
                    this.label1.Top = 387;
                    this.label1.Text = "SSM version " + strValue;

                    // Release the graphics context
                    g.Dispose();

                    // Now refresh the picture box so the new text appears.
                    this.pictureBox_Display.Invalidate();
                }
            }
            catch (Exception error)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, error.Message));
            }
            m_logClass.LogRoutineOut(strMethodName);
        }

        private void DisplayImage()
        {
            string strMethodName = "DisplayImage()";

            try
            {
                this.pictureBox_Display.Invalidate();
            }
            catch (Exception Ex)
            {
                m_logClass.LogException(string.Format("[{0:s}] - {1:s}", strMethodName, Ex.Message));
            }
        }
    }
}
