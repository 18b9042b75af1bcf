/*
 * A modal notice explains donations and what a registration key unlocks; OK only closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PSPPhoto
{
	public class donate : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label donateLabel;
		private System.Windows.Forms.Button okBtn;

		public donate()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.donateLabel = new System.Windows.Forms.Label();
			this.okBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// donateLabel
			// 
			this.donateLabel.Location = new System.Drawing.Point(12, 12);
			this.donateLabel.Name = "donateLabel";
			this.donateLabel.Size = new System.Drawing.Size(312, 112);
			this.donateLabel.TabIndex = 0;
			this.donateLabel.Text = "Photo Formatter is free. If it is of use to you, please donate: donations pay for the time that goes into it.\n\n" +
				"Donors get a registration key, which unlocks the caption text, the colors and the caption format.\n\n" +
				"Enter your e-mail address and key under Actions > Registration Key...";
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(248, 132);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 1;
			this.okBtn.Text = "OK";
			// 
			// donate
			// 
			this.AcceptButton = this.okBtn;
			this.ClientSize = new System.Drawing.Size(336, 168);
			this.Controls.Add(this.donateLabel);
			this.Controls.Add(this.okBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "donate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Why Donate?";
			this.ResumeLayout(false);

		}
	}
}
