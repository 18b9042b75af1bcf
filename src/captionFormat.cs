/*
 * A modal dialog picks a caption's location, font and alignment. The constructor preselects the
 * values passed in, and the font button opens a font dialog and shows the chosen name and size. OK
 * copies the three choices into the public fields. Callers should read those fields only after
 * ShowDialog returns OK, because Cancel leaves them at their defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PSPPhoto
{
	public class captionFormat : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label locationLabel;
		private System.Windows.Forms.ComboBox locationBox;
		private System.Windows.Forms.Label fontLabel;
		private System.Windows.Forms.Button fontBtn;
		private System.Windows.Forms.Label alignmentLabel;
		private System.Windows.Forms.ComboBox alignmentBox;
		private System.Windows.Forms.FontDialog fontDlg;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		public string location;
		public System.Drawing.Font captionFont;
		public System.Drawing.StringAlignment alignment;

		public captionFormat(string location, System.Drawing.Font font, System.Drawing.StringAlignment alignment)
		{
			InitializeComponent();
			// SelectedItem matches items by Equals, so a location other than Top, Bottom, Left or
			// Right leaves nothing selected.
			locationBox.SelectedItem = location;
			fontDlg.Font = font;
			fontBtn.Text = font.Name + " " + font.Size;
			alignmentBox.SelectedItem = alignment;
		}

		private void InitializeComponent()
		{
			this.locationLabel = new System.Windows.Forms.Label();
			this.locationBox = new System.Windows.Forms.ComboBox();
			this.fontLabel = new System.Windows.Forms.Label();
			this.fontBtn = new System.Windows.Forms.Button();
			this.alignmentLabel = new System.Windows.Forms.Label();
			this.alignmentBox = new System.Windows.Forms.ComboBox();
			this.fontDlg = new System.Windows.Forms.FontDialog();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// locationLabel
			// 
			this.locationLabel.Location = new System.Drawing.Point(12, 16);
			this.locationLabel.Name = "locationLabel";
			this.locationLabel.Size = new System.Drawing.Size(64, 16);
			this.locationLabel.TabIndex = 0;
			this.locationLabel.Text = "Location:";
			// 
			// locationBox
			// 
			this.locationBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.locationBox.Items.AddRange(new object[] {
															 "Top",
															 "Bottom",
															 "Left",
															 "Right"});
			this.locationBox.Location = new System.Drawing.Point(80, 12);
			this.locationBox.Name = "locationBox";
			this.locationBox.Size = new System.Drawing.Size(160, 21);
			this.locationBox.TabIndex = 1;
			// 
			// fontLabel
			// 
			this.fontLabel.Location = new System.Drawing.Point(12, 48);
			this.fontLabel.Name = "fontLabel";
			this.fontLabel.Size = new System.Drawing.Size(64, 16);
			this.fontLabel.TabIndex = 2;
			this.fontLabel.Text = "Font:";
			// 
			// fontBtn
			// 
			this.fontBtn.Location = new System.Drawing.Point(80, 44);
			this.fontBtn.Name = "fontBtn";
			this.fontBtn.Size = new System.Drawing.Size(160, 23);
			this.fontBtn.TabIndex = 3;
			this.fontBtn.Click += new System.EventHandler(this.fontBtn_Click);
			// 
			// alignmentLabel
			// 
			this.alignmentLabel.Location = new System.Drawing.Point(12, 80);
			this.alignmentLabel.Name = "alignmentLabel";
			this.alignmentLabel.Size = new System.Drawing.Size(64, 16);
			this.alignmentLabel.TabIndex = 4;
			this.alignmentLabel.Text = "Alignment:";
			// 
			// alignmentBox
			// 
			this.alignmentBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.alignmentBox.Items.AddRange(new object[] {
															  System.Drawing.StringAlignment.Near,
															  System.Drawing.StringAlignment.Center,
															  System.Drawing.StringAlignment.Far});
			this.alignmentBox.Location = new System.Drawing.Point(80, 76);
			this.alignmentBox.Name = "alignmentBox";
			this.alignmentBox.Size = new System.Drawing.Size(160, 21);
			this.alignmentBox.TabIndex = 5;
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(88, 112);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 6;
			this.okBtn.Text = "OK";
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(168, 112);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 7;
			this.cancelBtn.Text = "Cancel";
			// 
			// captionFormat
			// 
			this.AcceptButton = this.okBtn;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(256, 148);
			this.Controls.Add(this.locationLabel);
			this.Controls.Add(this.locationBox);
			this.Controls.Add(this.fontLabel);
			this.Controls.Add(this.fontBtn);
			this.Controls.Add(this.alignmentLabel);
			this.Controls.Add(this.alignmentBox);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.cancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "captionFormat";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Caption Format";
			this.ResumeLayout(false);

		}

		private void fontBtn_Click(object sender, System.EventArgs e)
		{
			if (fontDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				fontBtn.Text = fontDlg.Font.Name + " " + fontDlg.Font.Size;
			}
		}

		/// <summary>
		/// This runs before the OK button's DialogResult closes the dialog, so the fields are
		/// filled by the time ShowDialog returns.
		/// </summary>
		private void okBtn_Click(object sender, System.EventArgs e)
		{
			location = locationBox.Text;
			captionFont = fontDlg.Font;
			alignment = (System.Drawing.StringAlignment) alignmentBox.SelectedItem;
		}
	}
}
