/*
 * Shows two lines of text in a small window, one auto-sized label per line, stacked 24 pixels
 * apart.
 */
using System.Windows.Forms;

namespace NormalTwoVars
{
	/// <summary>
	/// Progress window of MCMC.do_mcmc. The sampler runs on the UI thread, so ShowMessage repaints
	/// at once.
	/// </summary>
	public class DispMessage : Form
	{
		public DispMessage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			//label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			//
			//label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 36);
			this.label2.Name = "label2";
			//
			//DispMessage
			//
			this.ClientSize = new System.Drawing.Size(200, 64);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Name = "DispMessage";
			this.Text = "MCMC";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public void ShowMessage(string msg1, string msg2)
		{
			label1.Text = msg1;
			label2.Text = msg2;
			// Repaints now rather than waiting for the message loop.
			Refresh();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
	}
}
