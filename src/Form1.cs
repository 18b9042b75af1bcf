/*
 * Loads an image, lets the user zoom and drag it inside a fixed 480×272 frame, adds an optional
 * caption band, and saves the framed result as JPEG, either through a save dialog or by copying it
 * into the PSP\PHOTO folder of a removable drive. The loaded image stays unchanged in original;
 * zoomChanged rescales it into zoomed, and placeAndDraw draws zoomed onto two canvases that resize
 * allocates. The background canvas fills the back picture box and is faded with translucent white,
 * while the foreground canvas fills the front box and carries the caption. Every change of zoom,
 * drag offset, colours or caption ends in placeAndDraw. Colour and caption settings are gated by
 * isRegistered, which checks a stored key against a hash of a stored email.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace PSPPhoto
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button zoomOutBtn;
		private System.Windows.Forms.Button zoomInBtn;
		private System.Windows.Forms.OpenFileDialog openImageDlg;
		private System.Windows.Forms.Button saveBtn;
		private System.Windows.Forms.Button loadBtn;
		private System.Windows.Forms.PictureBox backPicture;
		private System.Windows.Forms.PictureBox frontPicture;
		private System.Windows.Forms.Label zoomLabel;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem exitProgram;
		private System.Windows.Forms.MenuItem menuZoomIn;
		private System.Windows.Forms.MenuItem menuZoomOut;
		private System.Windows.Forms.MenuItem menuLoad;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.MenuItem menuQuickSave;
		private System.Windows.Forms.Button saveToPspBtn;
		private System.Windows.Forms.SaveFileDialog saveImageDlg;
		private System.Windows.Forms.MenuItem menuChangeColors;
		private System.Windows.Forms.MenuItem menuQuicksaveConfirmation;
		private System.Windows.Forms.Button changeColorsBtn;
		private System.Windows.Forms.MenuItem menuCaptionText;
		private System.Windows.Forms.Button captionTextBtn;
		private System.Windows.Forms.MenuItem menuCaptionFormat;
		private System.Windows.Forms.Button captionFormatBtn;
		private System.Windows.Forms.MenuItem menuRegistration;
		private System.Windows.Forms.MenuItem menuLink;
		private System.Windows.Forms.MenuItem menuDonate;
		/// <summary>
		/// The displayed scale is 100/zoomDenom percent; zoomIn and zoomOut keep it between 1.0 and
		/// 10.0 in steps of 0.5, so zoom runs from 100% down to 10%.
		/// </summary>
		private double zoomDenom = 1.0;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The loaded image, kept at full size so that every zoom level is resampled from it rather
		/// than from an earlier resample.
		/// </summary>
		private System.Drawing.Bitmap original = null;
		private System.Drawing.Bitmap zoomed = null;
		/// <summary>
		/// Off-screen canvases sized to backPicture and frontPicture; placeAndDraw draws into them
		/// and hands them to the picture boxes.
		/// </summary>
		private System.Drawing.Bitmap background = null;
		private System.Drawing.Bitmap foreground = null;
		private System.Drawing.Color backgroundColor;
		private System.Drawing.Color captionColor;
		private System.Drawing.Color textColor;
		private System.Drawing.Font captionFont;
		/// <summary>
		/// Matched by string in drawCaption and getStringFormat against "Bottom", "Top", "Right"
		/// and "Left"; any other value draws no caption.
		/// </summary>
		private string captionLocation;
		private System.Drawing.StringAlignment captionAlignment;
		/// <summary>
		/// An empty caption means placeAndDraw skips drawCaption entirely.
		/// </summary>
		private string captionText = "";
		private string sourceFilename;
		/// <summary>
		/// Drag displacement in pixels, accumulated by changeOffset and added to the centred draw
		/// position in both boxes.
		/// </summary>
		private int userOffsetX = 0;
		private int userOffsetY = 0;
		/// <summary>
		/// Last mouse position seen, set on MouseDown and updated on each drag step so every move
		/// applies only the difference since the previous event.
		/// </summary>
		private int mouseX = 0, mouseY = 0;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.backPicture = new System.Windows.Forms.PictureBox();
			this.frontPicture = new System.Windows.Forms.PictureBox();
			this.zoomOutBtn = new System.Windows.Forms.Button();
			this.zoomInBtn = new System.Windows.Forms.Button();
			this.saveBtn = new System.Windows.Forms.Button();
			this.loadBtn = new System.Windows.Forms.Button();
			this.openImageDlg = new System.Windows.Forms.OpenFileDialog();
			this.zoomLabel = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuLoad = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.menuQuickSave = new System.Windows.Forms.MenuItem();
			this.exitProgram = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuZoomIn = new System.Windows.Forms.MenuItem();
			this.menuZoomOut = new System.Windows.Forms.MenuItem();
			this.menuCaptionText = new System.Windows.Forms.MenuItem();
			this.menuChangeColors = new System.Windows.Forms.MenuItem();
			this.menuCaptionFormat = new System.Windows.Forms.MenuItem();
			this.menuQuicksaveConfirmation = new System.Windows.Forms.MenuItem();
			this.menuRegistration = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuLink = new System.Windows.Forms.MenuItem();
			this.menuDonate = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.saveToPspBtn = new System.Windows.Forms.Button();
			this.saveImageDlg = new System.Windows.Forms.SaveFileDialog();
			this.changeColorsBtn = new System.Windows.Forms.Button();
			this.captionTextBtn = new System.Windows.Forms.Button();
			this.captionFormatBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// backPicture
			// 
			this.backPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.backPicture.BackColor = System.Drawing.Color.White;
			this.backPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.backPicture.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.backPicture.Location = new System.Drawing.Point(72, 8);
			this.backPicture.Name = "backPicture";
			this.backPicture.Size = new System.Drawing.Size(512, 332);
			this.backPicture.TabIndex = 0;
			this.backPicture.TabStop = false;
			this.backPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictures_MouseMove);
			this.backPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictures_MouseDown);
			// 
			// frontPicture
			// 
			this.frontPicture.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.frontPicture.BackColor = System.Drawing.Color.White;
			this.frontPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.frontPicture.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.frontPicture.Location = new System.Drawing.Point(88, 40);
			this.frontPicture.Name = "frontPicture";
			this.frontPicture.Size = new System.Drawing.Size(480, 272);
			this.frontPicture.TabIndex = 1;
			this.frontPicture.TabStop = false;
			this.frontPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictures_MouseMove);
			this.frontPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictures_MouseDown);
			// 
			// zoomOutBtn
			// 
			this.zoomOutBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.zoomOutBtn.ForeColor = System.Drawing.Color.Black;
			this.zoomOutBtn.Image = ((System.Drawing.Image)(resources.GetObject("zoomOutBtn.Image")));
			this.zoomOutBtn.Location = new System.Drawing.Point(35, 128);
			this.zoomOutBtn.Name = "zoomOutBtn";
			this.zoomOutBtn.Size = new System.Drawing.Size(32, 24);
			this.zoomOutBtn.TabIndex = 5;
			this.zoomOutBtn.Click += new System.EventHandler(this.zoomOut_Click);
			// 
			// zoomInBtn
			// 
			this.zoomInBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.zoomInBtn.ForeColor = System.Drawing.Color.Black;
			this.zoomInBtn.Image = ((System.Drawing.Image)(resources.GetObject("zoomInBtn.Image")));
			this.zoomInBtn.Location = new System.Drawing.Point(4, 128);
			this.zoomInBtn.Name = "zoomInBtn";
			this.zoomInBtn.Size = new System.Drawing.Size(32, 24);
			this.zoomInBtn.TabIndex = 4;
			this.zoomInBtn.Click += new System.EventHandler(this.zoomIn_Click);
			// 
			// saveBtn
			// 
			this.saveBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.saveBtn.Image = ((System.Drawing.Image)(resources.GetObject("saveBtn.Image")));
			this.saveBtn.Location = new System.Drawing.Point(4, 31);
			this.saveBtn.Name = "saveBtn";
			this.saveBtn.Size = new System.Drawing.Size(64, 23);
			this.saveBtn.TabIndex = 2;
			this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
			// 
			// loadBtn
			// 
			this.loadBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.loadBtn.ForeColor = System.Drawing.Color.Black;
			this.loadBtn.Image = ((System.Drawing.Image)(resources.GetObject("loadBtn.Image")));
			this.loadBtn.Location = new System.Drawing.Point(4, 8);
			this.loadBtn.Name = "loadBtn";
			this.loadBtn.Size = new System.Drawing.Size(64, 24);
			this.loadBtn.TabIndex = 1;
			this.loadBtn.Click += new System.EventHandler(this.loadBtn_Click);
			// 
			// openImageDlg
			// 
			this.openImageDlg.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG";
			// 
			// zoomLabel
			// 
			this.zoomLabel.Location = new System.Drawing.Point(8, 112);
			this.zoomLabel.Name = "zoomLabel";
			this.zoomLabel.Size = new System.Drawing.Size(56, 16);
			this.zoomLabel.TabIndex = 6;
			this.zoomLabel.Text = "100%";
			this.zoomLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem5,
																					  this.menuItem9});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuLoad,
																					  this.menuSave,
																					  this.menuQuickSave,
																					  this.exitProgram});
			this.menuItem1.Text = "&File";
			// 
			// menuLoad
			// 
			this.menuLoad.Index = 0;
			this.menuLoad.Text = "&Load Image...";
			this.menuLoad.Click += new System.EventHandler(this.menuLoad_Click);
			// 
			// menuSave
			// 
			this.menuSave.Index = 1;
			this.menuSave.Text = "Save &As...";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// menuQuickSave
			// 
			this.menuQuickSave.Index = 2;
			this.menuQuickSave.Text = "&Quick Save to PSP";
			this.menuQuickSave.Click += new System.EventHandler(this.menuQuickSave_Click);
			// 
			// exitProgram
			// 
			this.exitProgram.Index = 3;
			this.exitProgram.Text = "E&xit";
			this.exitProgram.Click += new System.EventHandler(this.exitProgram_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuZoomIn,
																					  this.menuZoomOut,
																					  this.menuCaptionText,
																					  this.menuChangeColors,
																					  this.menuCaptionFormat,
																					  this.menuQuicksaveConfirmation,
																					  this.menuRegistration});
			this.menuItem5.Text = "&Actions";
			// 
			// menuZoomIn
			// 
			this.menuZoomIn.Index = 0;
			this.menuZoomIn.Text = "Zoom &In";
			this.menuZoomIn.Click += new System.EventHandler(this.menuZoomIn_Click);
			// 
			// menuZoomOut
			// 
			this.menuZoomOut.Index = 1;
			this.menuZoomOut.Text = "Zoom &Out";
			this.menuZoomOut.Click += new System.EventHandler(this.menuZoomOut_Click);
			// 
			// menuCaptionText
			// 
			this.menuCaptionText.Index = 2;
			this.menuCaptionText.Text = "Caption &Text...";
			this.menuCaptionText.Click += new System.EventHandler(this.menuCaptionText_Click);
			// 
			// menuChangeColors
			// 
			this.menuChangeColors.Index = 3;
			this.menuChangeColors.Text = "&Colors...";
			this.menuChangeColors.Click += new System.EventHandler(this.menuChangeColors_Click);
			// 
			// menuCaptionFormat
			// 
			this.menuCaptionFormat.Index = 4;
			this.menuCaptionFormat.Text = "Caption &Format...";
			this.menuCaptionFormat.Click += new System.EventHandler(this.menuCaptionFormat_Click);
			// 
			// menuQuicksaveConfirmation
			// 
			this.menuQuicksaveConfirmation.Index = 5;
			this.menuQuicksaveConfirmation.Text = "&Quicksave Confirmation...";
			this.menuQuicksaveConfirmation.Click += new System.EventHandler(this.menuQuicksaveConfirmation_Click);
			// 
			// menuRegistration
			// 
			this.menuRegistration.Index = 6;
			this.menuRegistration.Text = "&Registration Key...";
			this.menuRegistration.Click += new System.EventHandler(this.menuRegistration_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 2;
			this.menuItem9.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuLink,
																					  this.menuDonate,
																					  this.menuAbout});
			this.menuItem9.Text = "&Help";
			// 
			// menuLink
			// 
			this.menuLink.Index = 0;
			this.menuLink.Text = "&Photo Formatter on RenviTra.example";
			this.menuLink.Click += new System.EventHandler(this.menuLink_Click);
			// 
			// menuDonate
			// 
			this.menuDonate.Index = 1;
			this.menuDonate.Text = "&Why Donate...";
			this.menuDonate.Click += new System.EventHandler(this.menuDonate_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 2;
			this.menuAbout.Text = "&About...";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// saveToPspBtn
			// 
			this.saveToPspBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.saveToPspBtn.Image = ((System.Drawing.Image)(resources.GetObject("saveToPspBtn.Image")));
			this.saveToPspBtn.Location = new System.Drawing.Point(4, 53);
			this.saveToPspBtn.Name = "saveToPspBtn";
			this.saveToPspBtn.Size = new System.Drawing.Size(64, 35);
			this.saveToPspBtn.TabIndex = 3;
			this.saveToPspBtn.Click += new System.EventHandler(this.saveToPspBtn_Click);
			// 
			// saveImageDlg
			// 
			this.saveImageDlg.Filter = "JPEG Image (*.JPG)|*.JPG";
			// 
			// changeColorsBtn
			// 
			this.changeColorsBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.changeColorsBtn.Image = ((System.Drawing.Image)(resources.GetObject("changeColorsBtn.Image")));
			this.changeColorsBtn.Location = new System.Drawing.Point(4, 207);
			this.changeColorsBtn.Name = "changeColorsBtn";
			this.changeColorsBtn.Size = new System.Drawing.Size(32, 32);
			this.changeColorsBtn.TabIndex = 7;
			this.changeColorsBtn.Click += new System.EventHandler(this.changeColorsBtn_Click);
			// 
			// captionTextBtn
			// 
			this.captionTextBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.captionTextBtn.Location = new System.Drawing.Point(4, 176);
			this.captionTextBtn.Name = "captionTextBtn";
			this.captionTextBtn.Size = new System.Drawing.Size(63, 32);
			this.captionTextBtn.TabIndex = 6;
			this.captionTextBtn.Text = "Caption";
			this.captionTextBtn.Click += new System.EventHandler(this.captionTextBtn_Click);
			// 
			// captionFormatBtn
			// 
			this.captionFormatBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.captionFormatBtn.Image = ((System.Drawing.Image)(resources.GetObject("captionFormatBtn.Image")));
			this.captionFormatBtn.Location = new System.Drawing.Point(35, 207);
			this.captionFormatBtn.Name = "captionFormatBtn";
			this.captionFormatBtn.Size = new System.Drawing.Size(32, 32);
			this.captionFormatBtn.TabIndex = 8;
			this.captionFormatBtn.Click += new System.EventHandler(this.captionFormatBtn_Click);
			// 
			// Form1
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.ClientSize = new System.Drawing.Size(592, 345);
			this.Controls.Add(this.frontPicture);
			this.Controls.Add(this.backPicture);
			this.Controls.Add(this.zoomOutBtn);
			this.Controls.Add(this.zoomInBtn);
			this.Controls.Add(this.zoomLabel);
			this.Controls.Add(this.saveToPspBtn);
			this.Controls.Add(this.saveBtn);
			this.Controls.Add(this.loadBtn);
			this.Controls.Add(this.captionFormatBtn);
			this.Controls.Add(this.captionTextBtn);
			this.Controls.Add(this.changeColorsBtn);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(580, 350);
			this.Name = "Form1";
			this.Text = "Photo Formatter";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Resize += new System.EventHandler(this.resize);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Windows Forms dialogs such as the file dialogs need the single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		/// <summary>
		/// Returns true only when both the "email" and "key" values exist and the key matches,
		/// ignoring case, the hex MD5 of the email with a fixed prefix in front of it.
		/// </summary>
		private bool isRegistered()
		{
			//See if the user has already registered
			object email = myRegistry.getKey("email");
			object key = myRegistry.getKey("key");

			if (email != null && key != null)
			{
				//verify key
				MD5 md5 = new MD5CryptoServiceProvider();
				ASCIIEncoding enc = new ASCIIEncoding();

				string emailStr = email.ToString();
				string keyStr = key.ToString();
				emailStr = "renvitra-" + emailStr;
				Byte[] hash = md5.ComputeHash(enc.GetBytes(emailStr));

				string hashStr = "";
				int i;
				// Builds the hex string two digits per byte, padding single-digit bytes; for
				// example byte 10 gives "A", which becomes "0A", so 16 hash bytes always give 32
				// characters.
				for (i = 0; i < hash.Length; i++)
				{
					string tempB = hash[i].ToString("X");
					if (tempB.Length == 1)
					{
						tempB = "0" + tempB;
					}
					hashStr = hashStr + tempB;
				}
				if (hashStr.ToLower() == keyStr.ToLower())
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Expects text of the form "r|g|b" in decimal; "0|0|255" with opacity 128 gives
		/// half-transparent blue. Text with fewer than three parts or with non-numeric parts
		/// throws.
		/// </summary>
		private System.Drawing.Color importColor(string text, int opacity)
		{
			string[] vals = text.Split('|');
			return System.Drawing.Color.FromArgb(opacity, int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]));
		}

		/// <summary>
		/// Leaves the defaults set by Form1_Load untouched for unregistered users. Caption opacity
		/// defaults to 128 and text opacity to 255, while the background is always fully opaque.
		/// </summary>
		private void loadColors()
		{
			if (!isRegistered())
			{
				return;
			}

			int copacity = 128;
			int topacity = 255;

			if (myRegistry.getKey("copacity") != null)
			{
				copacity = int.Parse(myRegistry.getKey("copacity").ToString());
			}

			if (myRegistry.getKey("topacity") != null)
			{
				topacity = int.Parse(myRegistry.getKey("topacity").ToString());
			}

			if (myRegistry.getKey("background") != null)
			{
				backgroundColor = importColor(myRegistry.getKey("background").ToString(), 255);
			}

			if (myRegistry.getKey("caption") != null)
			{
				captionColor = importColor(myRegistry.getKey("caption").ToString(), copacity);
			}

			if (myRegistry.getKey("text") != null)
			{
				textColor = importColor(myRegistry.getKey("text").ToString(), topacity);
			}

			// Applied even when no background value is stored, so the boxes take whatever
			// backgroundColor already holds.
			backPicture.BackColor = backgroundColor;
			frontPicture.BackColor = backgroundColor;
		}

		private void zoomOut_Click(object sender, System.EventArgs e)
		{
			zoomOut();
		}

		private void zoomIn_Click(object sender, System.EventArgs e)
		{
			zoomIn();
		}

		/// <summary>
		/// Each step adds 0.5 to the denominator: 1.0 gives 100%, 1.5 gives 66% after flooring, and
		/// 2.0 gives 50%. Steps stop once the denominator reaches 10.
		/// </summary>
		private void zoomOut()
		{
			if (zoomDenom < 10)
			{
				zoomDenom += 0.5;
				zoomChanged();
			}
		}

		/// <summary>
		/// Stops at 1, so the image is never enlarged beyond its original size.
		/// </summary>
		private void zoomIn()
		{
			if (zoomDenom > 1)
			{
				zoomDenom -= 0.5;
				zoomChanged();
			}
		}

		/// <summary>
		/// The label is updated even without an image. With an image, the whole original is
		/// resampled into a bitmap of floor(size/zoomDenom); for example 1000×600 at 2.5 becomes
		/// 400×240. The previous zoomed bitmap is disposed first.
		/// </summary>
		private void zoomChanged()
		{
			double zoomPercent = 100 / zoomDenom;
			zoomLabel.Text = Math.Floor(zoomPercent).ToString() + "%";
			if (original == null)
			{
				return;
			}
			if (zoomed != null)
			{
				zoomed.Dispose();
			}
			zoomed = new Bitmap((int) Math.Floor(original.Width / zoomDenom), (int) Math.Floor(original.Height / zoomDenom));
			Graphics g = Graphics.FromImage(zoomed);
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			g.DrawImage(original, new Rectangle(0,0,zoomed.Width,zoomed.Height),
				new Rectangle(0,0,original.Width,original.Height),GraphicsUnit.Pixel);
			g.Dispose();
			placeAndDraw();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Defaults are set before loadColors so that stored values for registered users
			// override them.
			backgroundColor = System.Drawing.Color.White;
			captionColor = System.Drawing.Color.FromArgb(128,0,0,255);
			textColor = System.Drawing.Color.White;
			loadColors();

			captionFont = new System.Drawing.Font("Arial", 8);
			captionLocation = "Bottom";
			captionAlignment = StringAlignment.Near;
			// Unregistered users get a fixed caption; registered users start with an empty
			// caption, so nothing is drawn until they set one.
			if (!isRegistered())
			{
				captionText = "RenviTra.example";
			}
			ToolTip t = new ToolTip();
			t.SetToolTip(loadBtn, "Load Image...");
			t.SetToolTip(saveBtn, "Save As...");
			t.SetToolTip(saveToPspBtn, "Quick Save to PSP");
			t.SetToolTip(zoomInBtn, "Zoom In");
			t.SetToolTip(zoomOutBtn, "Zoom Out");
			t.SetToolTip(captionTextBtn, "Change Caption");
			t.SetToolTip(changeColorsBtn, "Change Colors");
			t.SetToolTip(captionFormatBtn, "Change Caption Format/Layout");
		}

		private void loadBtn_Click(object sender, System.EventArgs e)
		{
			loadFile();
		}

		private void loadFile()
		{
			DialogResult res = openImageDlg.ShowDialog();
			if (res == DialogResult.OK)
			{
				Bitmap loaded = new Bitmap(openImageDlg.FileName);
				if (original != null)
				{
					original.Dispose();
				}
				//a copy, so that the file is not held open
				original = new Bitmap(loaded);
				loaded.Dispose();
				sourceFilename = openImageDlg.FileName;
				// A new image starts centred, with no drag offset, at 100%.
				userOffsetX = 0;
				userOffsetY = 0;
				zoomDenom = 1;
				zoomChanged();
			}
		}

		/// <summary>
		/// New canvases are allocated only when both boxes have positive sizes, which rules out the
		/// zero sizes a minimised window gives. The redraw runs either way.
		/// </summary>
		private void resize(object sender, System.EventArgs e)
		{
			if (frontPicture.Size.Width > 0)
			{
				if (frontPicture.Size.Height > 0)
				{
					if (backPicture.Size.Width > 0)
					{
						if (backPicture.Size.Height > 0)
						{
							background = new Bitmap(backPicture.Size.Width, backPicture.Size.Height);
							foreground = new Bitmap(frontPicture.Size.Width, frontPicture.Size.Height);
						}
					}
				}
			}
			placeAndDraw();
		}

		/// <summary>
		/// Does nothing until an image is loaded or while the back box has no area.
		/// </summary>
		private void placeAndDraw()
		{
			if (original == null)
			{
				return;
			}

			if (backPicture.Size.Width == 0 || backPicture.Size.Height == 0)
			{
				return;
			}

			int halfImageW = zoomed.Width / 2;
			int halfImageH = zoomed.Height / 2;
			int halfPictureW = backPicture.Size.Width / 2;
			int halfPictureH = backPicture.Size.Height / 2;

			Graphics gr = Graphics.FromImage(background);
			Graphics gf = Graphics.FromImage(foreground);
			gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			gf.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			//draw center of image in the center of picture here
			int drawOffsetX = halfPictureW - halfImageW;
			int drawOffsetY = halfPictureH - halfImageH;
			//add the user offset
			drawOffsetX += userOffsetX;
			drawOffsetY += userOffsetY;
			//fill in the background
			gr.FillRectangle(new SolidBrush(backgroundColor), 0,0, background.Width, background.Height);
			//paint the image with correct offset
			gr.DrawImage(zoomed, drawOffsetX, drawOffsetY);
			// A 50% white wash over the whole back canvas makes the area outside the front frame
			// look faded.
			Brush foregroundBrush = new SolidBrush(System.Drawing.Color.FromArgb(128, 255,255,255));
			gr.FillRectangle(foregroundBrush, 0,0,background.Width,background.Height);
			foregroundBrush.Dispose();
			gr.Dispose();

			//copy to picture
			if (backPicture.Image == null || 
				backPicture.Image.Width != background.Width || 
				backPicture.Image.Height != background.Height)
			{
				//need one!
				backPicture.Image = background;
			}
			else
			{
				Graphics bp = Graphics.FromImage(backPicture.Image);
				bp.DrawImage(background, 0,0);
				bp.Dispose();
			}
			backPicture.Refresh();

			//do the same thing as above but for display
			int pictureDiffX = (backPicture.Location.X - frontPicture.Location.X);
			int pictureDiffY = (backPicture.Location.Y - frontPicture.Location.Y);
			drawOffsetX = pictureDiffX + halfPictureW - halfImageW;
			drawOffsetY = pictureDiffY + halfPictureH - halfImageH;
			drawOffsetX += userOffsetX;
			drawOffsetY += userOffsetY;
			gf.FillRectangle(new SolidBrush(backgroundColor), 0,0, foreground.Width, foreground.Height);
			gf.DrawImage(zoomed, drawOffsetX, drawOffsetY);
			// Only the front canvas gets the caption, so the caption appears in saved output and
			// never on the faded back view.
			if (captionText != "")
			{
				drawCaption(gf);
			}
			gf.Dispose();
			//copy to picture
			if (frontPicture.Image == null || 
				frontPicture.Image.Width != foreground.Width || 
				frontPicture.Image.Height != foreground.Height)
			{
				//need one!
				frontPicture.Image = foreground;
			}
			else
			{
				Graphics fp = Graphics.FromImage(frontPicture.Image);
				fp.DrawImage(foreground, 0,0);
				fp.Dispose();
			}
			frontPicture.Refresh();

			//draw picture in quicksave button
			Graphics ss = Graphics.FromImage(saveToPspBtn.Image);
			ss.DrawImage(frontPicture.Image, new Rectangle(10,2,30, 17), new Rectangle(0, 0, 480, 272), GraphicsUnit.Pixel);
			ss.Dispose();
			saveToPspBtn.Refresh();
		}

		/// <summary>
		/// Draws the caption as a band along one edge of the 480×272 frame, sized by
		/// measureCaption. For "Bottom" the band starts at y = 272 - height; for the side positions
		/// it spans the full height and uses the line-reversed text from verticalCaption.
		/// </summary>
		private void drawCaption(Graphics g)
		{
			//figure out dimensions
			Size measure = measureCaption(g);

			switch (captionLocation)
			{
				case "Bottom":
					g.FillRectangle(new SolidBrush(captionColor), 0,272 - measure.Height,480, measure.Height);
					g.DrawString(captionText, captionFont, new SolidBrush(textColor), new RectangleF(0,272-measure.Height,480, measure.Height), getStringFormat());
					break;
				case "Top":
					g.FillRectangle(new SolidBrush(captionColor), 0,0,480, measure.Height);
					g.DrawString(captionText, captionFont, new SolidBrush(textColor), new RectangleF(0,0,480, measure.Height), getStringFormat());
					break;
				case "Right":
					g.FillRectangle(new SolidBrush(captionColor), 480 - measure.Width,0,measure.Width, 272);
					g.DrawString(verticalCaption(), captionFont, new SolidBrush(textColor), new RectangleF(480-measure.Width,0,measure.Width, 272), getStringFormat());
					break;
				case "Left":
					g.FillRectangle(new SolidBrush(captionColor), 0,0,measure.Width, 272);
					g.DrawString(verticalCaption(), captionFont, new SolidBrush(textColor), new RectangleF(0,0,measure.Width, 272), getStringFormat());
					break;
			}
		}

		/// <summary>
		/// Returns the caption lines in reverse order, each followed by a newline; "a\nb" becomes
		/// "b\na\n".
		/// </summary>
		private string verticalCaption()
		{
			string ret = "";
			string[] lines = captionText.Split('\n');
			for (int i = lines.Length - 1; i >= 0; i--)
			{
				ret += lines[i] + "\n";
			}
			return ret;
		}
		
		/// <summary>
		/// Measures the text with the same format used for drawing, inside 480×272 bounds, rounds
		/// both sides up and adds one pixel to the height.
		/// </summary>
		private Size measureCaption(Graphics g)
		{
			//figure out dimensions
			SizeF size;
			SizeF bounds = new SizeF(480, 272);
			size = g.MeasureString(captionText, captionFont, bounds, getStringFormat());
			return new Size((int) Math.Ceiling(size.Width), (int) Math.Ceiling(size.Height) + 1);
		}

		/// <summary>
		/// Creates a new format on each call; Left and Right captions get vertical text direction,
		/// so measuring and drawing both lay the text out vertically.
		/// </summary>
		private StringFormat getStringFormat()
		{
			StringFormat ret = new StringFormat();
			ret.FormatFlags = StringFormatFlags.FitBlackBox;
			ret.Alignment = captionAlignment;
			if (captionLocation == "Left" || captionLocation == "Right")
			{
				ret.FormatFlags |= StringFormatFlags.DirectionVertical;
			}
			return ret;
		}

		/// <summary>
		/// Only a left-button drag moves the image. Moving from x=100 to x=110 passes -10, and
		/// changeOffset subtracts it, so the offset grows by 10 and the image follows the mouse.
		/// </summary>
		private void pictures_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				changeOffset(mouseX - e.X, mouseY - e.Y);
				mouseX = e.X;
				mouseY = e.Y;
			}
		}

		private void changeOffset(int x, int y)
		{
			userOffsetX = userOffsetX - x;
			userOffsetY = userOffsetY - y;
			placeAndDraw();
		}

		private void pictures_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseX = e.X;
			mouseY = e.Y;
		}

		private void menuZoomOut_Click(object sender, System.EventArgs e)
		{
			zoomOut_Click(sender, e);
		}

		private void menuZoomIn_Click(object sender, System.EventArgs e)
		{
			zoomIn_Click(sender, e);
		}

		private void exitProgram_Click(object sender, System.EventArgs e)
		{
			Dispose(true);
		}

		private void menuLoad_Click(object sender, System.EventArgs e)
		{
			loadFile();
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Photo Formatter: Version 1.0\nCopyright 2005, RenviTra.example", "About...");
		}

		private void menuSave_Click(object sender, System.EventArgs e)
		{
			saveFile();
		}

		private void saveBtn_Click(object sender, System.EventArgs e)
		{
			saveFile();
		}

		/// <summary>
		/// Proposes a name beside the source file: "C:\pics\cat.png" becomes "C:\pics\cat_psp.jpg".
		/// What gets saved is the front box image, meaning the framed composite with its caption,
		/// at JPEG quality 100.
		/// </summary>
		private void saveFile()
		{
			if (original == null)
			{
				return;
			}

			string proposed = sourceFilename;
			int lastDot = proposed.LastIndexOf(".");
			proposed = proposed.Substring(0, lastDot);
			proposed = proposed + "_psp.jpg";
			saveImageDlg.FileName = proposed;

			DialogResult res = saveImageDlg.ShowDialog();
			if (res == DialogResult.OK)
			{
				//save the file to disk
				SaveJPGWithCompressionSetting(frontPicture.Image, saveImageDlg.FileName, 100);
			}
		}

		private void saveToPspBtn_Click(object sender, System.EventArgs e)
		{
			quickSave();
		}

		private void menuQuickSave_Click(object sender, System.EventArgs e)
		{
			quickSave();
		}

		/// <summary>
		/// Returns an empty string when the management property is null.
		/// </summary>
		private string getValue(ManagementObject o, string attribute)
		{
			string ret = "";
			if (o[attribute] != null)
			{
				ret = o[attribute].ToString();
			}
			return ret;
		}

		/// <summary>
		/// Returns 0 when FreeSpace has no value; otherwise parses it as an int.
		/// </summary>
		private int driveSpace(string driveLetter)
		{
			ManagementObject disk = 
				new ManagementObject("win32_logicaldisk.deviceid=\"" + driveLetter + ":\"");
			string space = getValue(disk, "FreeSpace");
			if (space == "")
			{
				return 0;
			}
			return int.Parse(space);
		}

		/// <summary>
		/// Scans the letters c through z and returns the first drive whose Win32_LogicalDisk
		/// DriveType is "2" (removable) and that has a \PSP folder at its root. A
		/// ManagementException for a letter skips that letter, and an empty string means no match.
		/// </summary>
		private string findDrive()
		{
			string letters = "cdefghijklmnopqrstuvwxyz";
			for (int i = 0; i < letters.Length; i++)
			{
				string currLetter = letters.Substring(i, 1);
				ManagementObject currDrive = 
					new ManagementObject("win32_logicaldisk.deviceid=\"" + currLetter + ":\"");
				if (currDrive != null)
				{
					try
					{
						if (getValue(currDrive, "DriveType") == "2")
						{
							//Removable drive
							if (System.IO.Directory.Exists(currLetter + ":\\PSP"))
							{
								return currLetter;
							}
						}
					}
					catch (ManagementException)
					{
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Parses FreeSpace as a long and compares it with the number of bytes needed.
		/// </summary>
		private bool hasSpace(string drive, long size)
		{
			long freeSpace = 0;
			ManagementObject disk = 
				new ManagementObject("win32_logicaldisk.deviceid=\"" + drive + ":\"");
			freeSpace = long.Parse(disk["FreeSpace"].ToString());
			if (freeSpace >= size)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Keeps the base name and swaps the extension for ".jpg": "C:\pics\cat.png" becomes
		/// "cat.jpg".
		/// </summary>
		private string distillFilename(string filename)
		{
			//extract the filename from the path
			string name = filename;
			int last = name.LastIndexOf(".");
			name = name.Substring(0, last) + ".jpg";
			name = Path.GetFileName(name);
			return name;
		}

		/// <summary>
		/// Writes the front image as JPEG to a temporary file in the current directory only to
		/// learn its byte size for the space check. That file is then copied to the drive and
		/// deleted in both the success and the full-drive branches. This save uses the encoder's
		/// default quality, unlike saveFile.
		/// </summary>
		private void quickSave()
		{
			if (original == null)
			{
				return;
			}

			string foundDrive = findDrive();
			if (foundDrive != "")
			{
				//Make sure we have space
				frontPicture.Image.Save("quickSave.ppf", System.Drawing.Imaging.ImageFormat.Jpeg);

				FileInfo fi = new FileInfo("quickSave.ppf");
				if (hasSpace(foundDrive, fi.Length))
				{
					string toSave = distillFilename(sourceFilename);
					//See if this file already exists
					if (System.IO.File.Exists(foundDrive + ":\\PSP\\PHOTO\\" + toSave))
					{
						toSave = System.Guid.NewGuid().ToString() + ".jpg";
					}
			
					toSave = foundDrive + ":\\PSP\\PHOTO\\" + toSave;
					System.IO.File.Copy("quickSave.ppf", toSave);
					if (notifyQuicksave())
					{
						MessageBox.Show("Saved");
					}
				}
				else
				{
					MessageBox.Show("It looks like your PSP is full. File not saved!");
				}
				System.IO.File.Delete("quickSave.ppf");
			}
			else
			{
				MessageBox.Show("PSP Not found, file not saved!\n\nCheck the following:\nThe PSP is on (sometimes they go to sleep)\nThe PSP is plugged into the computer\nThe PSP is in USB Mode\nThe PSP has a memory stick in it\nThat memory stick has a PSP folder on it", "Quicksave Failed");
			}
		}

		private void menuQuicksaveConfirmation_Click(object sender, System.EventArgs e)
		{
			settings s = new settings();
			s.ShowDialog();
		}

		/// <summary>
		/// Shows the confirmation unless a "quicknotify" value exists, whatever that value holds.
		/// </summary>
		private bool notifyQuicksave()
		{
			if (myRegistry.getKey("quicknotify") == null)
			{
				return true;
			}
			return false;
		}

		private void menuChangeColors_Click(object sender, System.EventArgs e)
		{
			changeColors();
		}

		private void changeColorsBtn_Click(object sender, System.EventArgs e)
		{
			changeColors();
		}

		/// <summary>
		/// Unregistered users get the donate dialog instead. For registered users, colours are
		/// reloaded and the view is redrawn after the colors dialog closes, whatever its result.
		/// </summary>
		private void changeColors()
		{
			if (!isRegistered())
			{
				//donate!
				donate d = new donate();
				d.ShowDialog();
			}
			else
			{
				colors c = new colors();
				c.ShowDialog();
				loadColors();
				placeAndDraw();
			}
		}

		private void changeCaptionText()
		{
			if (!isRegistered())
			{
				//donate!
				donate d = new donate();
				d.ShowDialog();
			}
			else
			{
				DialogResult res;
				caption c = new caption(captionText);
				res = c.ShowDialog();
				// The text is taken only on OK, but the view is redrawn either way.
				if (res == System.Windows.Forms.DialogResult.OK)
				{
					captionText = c.getText();
				}
				placeAndDraw();
			}
		}

		private void captionTextBtn_Click(object sender, System.EventArgs e)
		{
			changeCaptionText();
		}

		private void menuCaptionText_Click(object sender, System.EventArgs e)
		{
			changeCaptionText();
		}

		private void menuCaptionFormat_Click(object sender, System.EventArgs e)
		{
			changeCaptionFormat();
		}

		private void captionFormatBtn_Click(object sender, System.EventArgs e)
		{
			changeCaptionFormat();
		}

		private void changeCaptionFormat()
		{
			if (!isRegistered())
			{
				//donate!
				donate d = new donate();
				d.ShowDialog();
			}
			else
			{
				DialogResult res;
				captionFormat c = new captionFormat(captionLocation, captionFont, captionAlignment);
				res = c.ShowDialog();
				// Location, font and alignment change together and only on OK, and only then is
				// the view redrawn.
				if (res == System.Windows.Forms.DialogResult.OK)
				{
					captionLocation = c.location;
					captionFont = c.captionFont;
					captionAlignment = c.alignment;
					placeAndDraw();
				}
			}
		}

		private void menuRegistration_Click(object sender, System.EventArgs e)
		{
			DialogResult res;
			register reg = new register();
			res = reg.ShowDialog();
			if (res == System.Windows.Forms.DialogResult.OK)
			{
				// Checks the stored pair again after the dialog closes, to tell the user whether
				// it matched.
				if (isRegistered())
				{
					MessageBox.Show("Thanks for registering!", "Pair Accepted");
				}
				else
				{
					MessageBox.Show("That address/key pair does not match\n(Check for extra spaces)", "Error");
				}
			}
		}

		private void menuLink_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			// Starts the program path that myRegistry.getDefaultBrowser returns, passing the
			// product page address as its argument.
			p.StartInfo.FileName = myRegistry.getDefaultBrowser();
			p.StartInfo.Arguments = "http://www.renvitra.example/products/pspphotoformatter.php";
			p.Start();
		}

		private void menuDonate_Click(object sender, System.EventArgs e)
		{
			donate d = new donate();
			d.ShowDialog();
		}

		/// <summary>
		/// Returns the first installed encoder whose MIME type matches exactly, or null when none
		/// does.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int j;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for (j = 0; j < encoders.Length; ++j)
			{
				if (encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}

		/// <summary>
		/// Passes a single quality parameter on the usual 0 to 100 JPEG scale to the JPEG encoder.
		/// </summary>
		private void SaveJPGWithCompressionSetting(Image image, string szFileName, long lCompression)
		{
			EncoderParameters eps = new EncoderParameters(1);
			eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, lCompression);
			System.Drawing.Imaging.ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
			image.Save(szFileName, ici, eps);
		}
	}
}
