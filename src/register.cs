/*
 * A modal dialog takes an e-mail address and a key and, on OK, stores both in the registry exactly
 * as typed; nothing here checks that they match.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PSPPhoto
{
	public class register : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label emailLabel;
		private System.Windows.Forms.TextBox emailBox;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.TextBox keyBox;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;

		public register()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.emailLabel = new System.Windows.Forms.Label();
			this.emailBox = new System.Windows.Forms.TextBox();
			this.keyLabel = new System.Windows.Forms.Label();
			this.keyBox = new System.Windows.Forms.TextBox();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// emailLabel
			// 
			this.emailLabel.Location = new System.Drawing.Point(12, 15);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(92, 16);
			this.emailLabel.TabIndex = 0;
			this.emailLabel.Text = "E-mail address:";
			// 
			// emailBox
			// 
			this.emailBox.Location = new System.Drawing.Point(108, 12);
			this.emailBox.Name = "emailBox";
			this.emailBox.Size = new System.Drawing.Size(220, 20);
			this.emailBox.TabIndex = 1;
			// 
			// keyLabel
			// 
			this.keyLabel.Location = new System.Drawing.Point(12, 43);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(92, 16);
			this.keyLabel.TabIndex = 2;
			this.keyLabel.Text = "Key:";
			// 
			// keyBox
			// 
			this.keyBox.Location = new System.Drawing.Point(108, 40);
			this.keyBox.Name = "keyBox";
			this.keyBox.Size = new System.Drawing.Size(220, 20);
			this.keyBox.TabIndex = 3;
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(172, 72);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 4;
			this.okBtn.Text = "OK";
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(252, 72);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 5;
			this.cancelBtn.Text = "Cancel";
			// 
			// register
			// 
			this.AcceptButton = this.okBtn;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(340, 108);
			this.Controls.Add(this.emailLabel);
			this.Controls.Add(this.emailBox);
			this.Controls.Add(this.keyLabel);
			this.Controls.Add(this.keyBox);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.cancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "register";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Registration Key";
			this.ResumeLayout(false);

		}

		private void okBtn_Click(object sender, System.EventArgs e)
		{
			myRegistry.setKey("email", emailBox.Text);
			myRegistry.setKey("key", keyBox.Text);
		}
	}
}
