/*
 * A modal dialog edits three colors and two opacities kept in the registry. The constructor reads
 * each stored value or falls back to a default. Each color button shows its color as its
 * background and opens a color dialog when clicked. OK writes all five values back, and Cancel
 * writes nothing. Colors are stored as R|G|B strings and opacities as integers from 0 to 255, the
 * boxes' range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PSPPhoto
{
	public class colors : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label backgroundLabel;
		private System.Windows.Forms.Button backgroundBtn;
		private System.Windows.Forms.Label captionLabel;
		private System.Windows.Forms.Button captionBtn;
		private System.Windows.Forms.Label copacityLabel;
		private System.Windows.Forms.NumericUpDown copacityBox;
		private System.Windows.Forms.Label textLabel;
		private System.Windows.Forms.Button textBtn;
		private System.Windows.Forms.Label topacityLabel;
		private System.Windows.Forms.NumericUpDown topacityBox;
		private System.Windows.Forms.ColorDialog colorDlg;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;

		public colors()
		{
			InitializeComponent();
			//the stored colors, else Form1's defaults
			backgroundBtn.BackColor = loadColor("background", System.Drawing.Color.White);
			captionBtn.BackColor = loadColor("caption", System.Drawing.Color.Blue);
			textBtn.BackColor = loadColor("text", System.Drawing.Color.White);
			copacityBox.Value = loadOpacity("copacity", 128);
			topacityBox.Value = loadOpacity("topacity", 255);
		}

		private void InitializeComponent()
		{
			this.backgroundLabel = new System.Windows.Forms.Label();
			this.backgroundBtn = new System.Windows.Forms.Button();
			this.captionLabel = new System.Windows.Forms.Label();
			this.captionBtn = new System.Windows.Forms.Button();
			this.copacityLabel = new System.Windows.Forms.Label();
			this.copacityBox = new System.Windows.Forms.NumericUpDown();
			this.textLabel = new System.Windows.Forms.Label();
			this.textBtn = new System.Windows.Forms.Button();
			this.topacityLabel = new System.Windows.Forms.Label();
			this.topacityBox = new System.Windows.Forms.NumericUpDown();
			this.colorDlg = new System.Windows.Forms.ColorDialog();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// backgroundLabel
			// 
			this.backgroundLabel.Location = new System.Drawing.Point(12, 16);
			this.backgroundLabel.Name = "backgroundLabel";
			this.backgroundLabel.Size = new System.Drawing.Size(72, 16);
			this.backgroundLabel.TabIndex = 0;
			this.backgroundLabel.Text = "Background:";
			// 
			// backgroundBtn
			// 
			this.backgroundBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.backgroundBtn.Location = new System.Drawing.Point(88, 12);
			this.backgroundBtn.Name = "backgroundBtn";
			this.backgroundBtn.Size = new System.Drawing.Size(48, 24);
			this.backgroundBtn.TabIndex = 1;
			this.backgroundBtn.Click += new System.EventHandler(this.colorBtn_Click);
			// 
			// captionLabel
			// 
			this.captionLabel.Location = new System.Drawing.Point(12, 48);
			this.captionLabel.Name = "captionLabel";
			this.captionLabel.Size = new System.Drawing.Size(72, 16);
			this.captionLabel.TabIndex = 2;
			this.captionLabel.Text = "Caption:";
			// 
			// captionBtn
			// 
			this.captionBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.captionBtn.Location = new System.Drawing.Point(88, 44);
			this.captionBtn.Name = "captionBtn";
			this.captionBtn.Size = new System.Drawing.Size(48, 24);
			this.captionBtn.TabIndex = 3;
			this.captionBtn.Click += new System.EventHandler(this.colorBtn_Click);
			// 
			// copacityLabel
			// 
			this.copacityLabel.Location = new System.Drawing.Point(148, 48);
			this.copacityLabel.Name = "copacityLabel";
			this.copacityLabel.Size = new System.Drawing.Size(56, 16);
			this.copacityLabel.TabIndex = 4;
			this.copacityLabel.Text = "Opacity:";
			// 
			// copacityBox
			// 
			this.copacityBox.Location = new System.Drawing.Point(208, 45);
			this.copacityBox.Maximum = new System.Decimal(255);
			this.copacityBox.Name = "copacityBox";
			this.copacityBox.Size = new System.Drawing.Size(56, 20);
			this.copacityBox.TabIndex = 5;
			// 
			// textLabel
			// 
			this.textLabel.Location = new System.Drawing.Point(12, 80);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(72, 16);
			this.textLabel.TabIndex = 6;
			this.textLabel.Text = "Text:";
			// 
			// textBtn
			// 
			this.textBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.textBtn.Location = new System.Drawing.Point(88, 76);
			this.textBtn.Name = "textBtn";
			this.textBtn.Size = new System.Drawing.Size(48, 24);
			this.textBtn.TabIndex = 7;
			this.textBtn.Click += new System.EventHandler(this.colorBtn_Click);
			// 
			// topacityLabel
			// 
			this.topacityLabel.Location = new System.Drawing.Point(148, 80);
			this.topacityLabel.Name = "topacityLabel";
			this.topacityLabel.Size = new System.Drawing.Size(56, 16);
			this.topacityLabel.TabIndex = 8;
			this.topacityLabel.Text = "Opacity:";
			// 
			// topacityBox
			// 
			this.topacityBox.Location = new System.Drawing.Point(208, 77);
			this.topacityBox.Maximum = new System.Decimal(255);
			this.topacityBox.Name = "topacityBox";
			this.topacityBox.Size = new System.Drawing.Size(56, 20);
			this.topacityBox.TabIndex = 9;
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(112, 116);
			this.okBtn.Name = "okBtn";
			this.okBtn.TabIndex = 10;
			this.okBtn.Text = "OK";
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(192, 116);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.TabIndex = 11;
			this.cancelBtn.Text = "Cancel";
			// 
			// colors
			// 
			this.AcceptButton = this.okBtn;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(280, 152);
			this.Controls.Add(this.backgroundLabel);
			this.Controls.Add(this.backgroundBtn);
			this.Controls.Add(this.captionLabel);
			this.Controls.Add(this.captionBtn);
			this.Controls.Add(this.copacityLabel);
			this.Controls.Add(this.copacityBox);
			this.Controls.Add(this.textLabel);
			this.Controls.Add(this.textBtn);
			this.Controls.Add(this.topacityLabel);
			this.Controls.Add(this.topacityBox);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.cancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "colors";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Colors";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// This parses the form that exportColor writes. For example, 10|20|30 gives
		/// Color.FromArgb(10, 20, 30), which is fully opaque because alpha is never stored.
		/// </summary>
		private System.Drawing.Color loadColor(string name, System.Drawing.Color defaultColor)
		{
			object val = myRegistry.getKey(name);
			if (val == null)
			{
				return defaultColor;
			}
			string[] vals = val.ToString().Split('|');
			return System.Drawing.Color.FromArgb(int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]));
		}

		private int loadOpacity(string name, int defaultOpacity)
		{
			object val = myRegistry.getKey(name);
			if (val == null)
			{
				return defaultOpacity;
			}
			return int.Parse(val.ToString());
		}

		private string exportColor(System.Drawing.Color c)
		{
			return c.R + "|" + c.G + "|" + c.B;
		}

		/// <summary>
		/// All three color buttons share this handler, and the sender tells which one was clicked.
		/// The button's current color seeds the dialog, so cancelling the dialog keeps that color.
		/// </summary>
		private void colorBtn_Click(object sender, System.EventArgs e)
		{
			Button btn = (Button) sender;
			colorDlg.Color = btn.BackColor;
			if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				btn.BackColor = colorDlg.Color;
			}
		}

		/// <summary>
		/// This runs before the dialog closes with OK, so the stored values are in place when
		/// ShowDialog returns.
		/// </summary>
		private void okBtn_Click(object sender, System.EventArgs e)
		{
			myRegistry.setKey("background", exportColor(backgroundBtn.BackColor));
			myRegistry.setKey("caption", exportColor(captionBtn.BackColor));
			myRegistry.setKey("text", exportColor(textBtn.BackColor));
			myRegistry.setKey("copacity", (int) copacityBox.Value);
			myRegistry.setKey("topacity", (int) topacityBox.Value);
		}
	}
}
