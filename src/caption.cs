/*
 * A modal dialog edits a caption: the constructor puts the given text in a multi-line box, and
 * getText returns the box's current text once the dialog has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PSPPhoto
{
	public class caption : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox captionBox;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;

		public caption(string text)
		{
			InitializeComponent();
			captionBox.Text = text;
		}

		private void InitializeComponent()
		{
			this.captionBox = new System.Windows.Forms.TextBox();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// captionBox
			// 
			this.captionBox.AcceptsReturn = true;
			this.captionBox.Location = new System.Drawing.Point(12, 12);
			this.captionBox.Multiline = true;
			this.captionBox.Name = "captionBox";
			this.captionBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.captionBox.Size = new System.Drawing.Size(312, 96);
			this.captionBox.TabIndex = 0;
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(168, 120);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 1;
			this.okBtn.Text = "OK";
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(248, 120);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 2;
			this.cancelBtn.Text = "Cancel";
			// 
			// caption
			// 
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(336, 156);
			this.Controls.Add(this.captionBox);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.cancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "caption";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Caption Text";
			this.ResumeLayout(false);

		}

		public string getText()
		{
			return captionBox.Text;
		}
	}
}
