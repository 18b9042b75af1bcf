/*
 * A modal dialog turns the quick-save confirmation on or off. The registry value quicknotify is
 * present only while the confirmation is off. So the box starts checked when the value is missing,
 * and OK either deletes it or writes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PSPPhoto
{
	public class settings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox quickNotifyBox;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;

		public settings()
		{
			InitializeComponent();
			quickNotifyBox.Checked = (myRegistry.getKey("quicknotify") == null);
		}

		private void InitializeComponent()
		{
			this.quickNotifyBox = new System.Windows.Forms.CheckBox();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// quickNotifyBox
			// 
			this.quickNotifyBox.Location = new System.Drawing.Point(12, 12);
			this.quickNotifyBox.Name = "quickNotifyBox";
			this.quickNotifyBox.Size = new System.Drawing.Size(272, 24);
			this.quickNotifyBox.TabIndex = 0;
			this.quickNotifyBox.Text = "Say \"Saved\" after a Quick Save to the PSP";
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(128, 48);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 1;
			this.okBtn.Text = "OK";
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(208, 48);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 2;
			this.cancelBtn.Text = "Cancel";
			// 
			// settings
			// 
			this.AcceptButton = this.okBtn;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(296, 84);
			this.Controls.Add(this.quickNotifyBox);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.cancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "settings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Quicksave Confirmation";
			this.ResumeLayout(false);

		}

		private void okBtn_Click(object sender, System.EventArgs e)
		{
			if (quickNotifyBox.Checked)
			{
				myRegistry.deleteKey("quicknotify");
			}
			else
			{
				myRegistry.setKey("quicknotify", "off");
			}
		}
	}
}
