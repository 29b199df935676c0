/*
 * Plots a kernel density estimate of the shared sorted sample array sgm2 (n2 entries) and marks
 * its mode and the 2.5% and 97.5% order statistics below the axis. On load the form maximizes,
 * fills the area to the right of the button column with the picture box, fills textBox1 with a
 * default kernel width and draws. ReDraw checks the width text and then draws again into a fresh
 * bitmap, and Save writes the current bitmap as a BMP file. Each draw also appends the width and
 * the mode to fout, so fout has to be assigned before the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace NormalTwoVars
{
	public class GraphSgm2 : Form
	{
		
		 public GraphSgm2()
		{
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
		}

        //Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			// When disposing, the designer components go first; the finally block still runs the
			// base cleanup if that step throws.
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.Container components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.buttonReDraw = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			//label1
			//
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "kw =";
			//
			//textBox1
			//
			this.textBox1.Font = new System.Drawing.Font("MS UI Gothic", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
			this.textBox1.Location = new System.Drawing.Point(-1, 19);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(75, 22);
			this.textBox1.TabIndex = 1;
			//
			//buttonReDraw
			//
			this.buttonReDraw.Location = new System.Drawing.Point(-1, 72);
			this.buttonReDraw.Name = "buttonReDraw";
			this.buttonReDraw.Size = new System.Drawing.Size(75, 29);
			this.buttonReDraw.TabIndex = 2;
			this.buttonReDraw.Text = "ReDraw";
			this.buttonReDraw.UseVisualStyleBackColor = true;
			this.buttonReDraw.Click += new System.EventHandler(this.buttonReDraw_Click);
			//
			//buttonSave
			//
			this.buttonSave.Location = new System.Drawing.Point(-1, 143);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 27);
			this.buttonSave.TabIndex = 3;
			this.buttonSave.Text = "Save";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			//
			//buttonClose
			//
			this.buttonClose.Location = new System.Drawing.Point(-1, 223);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 26);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			//
			//pictureBox1
			//
			this.pictureBox1.Location = new System.Drawing.Point(151, 102);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(100, 50);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			//
			//GraphSgm2
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 261);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonReDraw);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Name = "GraphSgm2";
			this.Text = "GraphSgm2";
			this.Load += new System.EventHandler(this.GraphSgm2_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}

        /// <summary>
        /// Assigned from outside the form; each DrawGraph appends a blank line, the kernel width
        /// and the mode to it.
        /// </summary>
        public StreamWriter fout;
		 /// <summary>
		 /// Bitmap size in pixels, read in Load after the picture box has been sized; every new
		 /// bitmap in DrawGraph uses it.
		 /// </summary>
		 public int pw;
		 public int ph;
        /// <summary>
        /// Pixel corners of the plot frame, set at the start of each DrawGraph: x0 and x1 at 10%
        /// and 90% of the width, y0 (bottom) at 85% and y1 (top) at 10% of the height.
        /// </summary>
        private double x0;
        private double x1;
        private double y0;
        private double y1;
		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
        private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		private unsafe void GraphSgm2_Load(object sender, EventArgs e)
		{
			WindowState = FormWindowState.Maximized;
			pictureBox1.Top = 0;
			// The picture box starts one pixel right of the button column.
			pictureBox1.Left = buttonReDraw.Width + buttonReDraw.Left + 1;
			
			pictureBox1.Height = ClientSize.Height;
			pictureBox1.Width = ClientSize.Width - pictureBox1.Left;
			
			pw = pictureBox1.Width;
			ph = pictureBox1.Height;
			// Treats sgm2 as sorted ascending. The default width is the sample range over 50, so
			// samples spanning 0.5 to 3.0 give 2.5 / 50 = 0.050.
			double dw = (rnp2to191.UnsafeGlobalsModule.sgm2[rnp2to191.UnsafeGlobalsModule.n2 - 1] - rnp2to191.UnsafeGlobalsModule.sgm2[0]) / 50.0;
			textBox1.Text = dw.ToString("F3");
			
			DrawGraph();
		}
		
		/// <summary>
		/// Maps a 0..1 fraction to a pixel column between x0 and x1; with pw = 1000, x0 = 100 and
		/// x1 = 900, so xpos(0.5) = 800 * 0.5 + 100 = 500.
		/// </summary>
		private int xpos(double x)
		{
			
			return (int)((x1 - x0) * x + x0);
		}
		/// <summary>
		/// Maps a 0..1 height to a pixel row with 0 at y0 and 1 at y1, because screen rows grow
		/// downward; with ph = 1000, ypos(1) = 850 - 750 = 100 and ypos(-0.02) = 865, just below
		/// the axis.
		/// </summary>
		private int ypos(double y)
		{
			
			return (int)(y0 - (y0 - y1) * y);
		}
		
		private unsafe void DrawGraph()
		{
			// The old bitmap is disposed only after the new one is assigned, so the picture box
			// never holds a disposed image.
			Image old = pictureBox1.Image;
			pictureBox1.Image = new System.Drawing.Bitmap(pw, ph);
			if (old != null)
			{
				old.Dispose();
			}
			
			Graphics g = Graphics.FromImage(pictureBox1.Image);
            
			System.Drawing.Brush bWhite = new SolidBrush(Color.White);
			g.FillRectangle(bWhite, 0, 0, pw, ph);
			
			x0 = 0.1 * pw;
			x1 = 0.9 * pw;
			y0 = 0.85 * ph;
			y1 = 0.1 * ph;
			
			Pen penB3 = new Pen(Color.Black, 3);
			
			g.DrawRectangle(penB3, xpos(0), ypos(1), xpos(1) - xpos(0), ypos(0) - ypos(1));
			
			Update();
            
			double w, maxy;
			double* y;
			double x;
			
			int i, imax;
			
			double xmin, xmax;
			int j;
			double mode;
			
			xmin = rnp2to191.UnsafeGlobalsModule.sgm2[0];
			xmax = rnp2to191.UnsafeGlobalsModule.sgm2[rnp2to191.UnsafeGlobalsModule.n2 - 1];
			// 1001 density values on an even grid from xmin to xmax inclusive; released with
			// delete at the end of this method.
			y = (double*)rnp2to191.UnsafeGlobalsModule.@new(1001 * sizeof(double));
			// ReDraw has checked that the width is a number, and Load sets one.
			w = double.Parse(textBox1.Text);
			// Point i lies at xmin + i * (xmax - xmin) / 1000, so i = 0 is xmin and i = 1000 is
			// xmax.
			for (i = 0; i <= 1000; i++)
			{
				y[i] = rnp2to191.UnsafeGlobalsModule.KernelDensity(i * (xmax - xmin) / 1000 + xmin, rnp2to191.UnsafeGlobalsModule.sgm2, rnp2to191.UnsafeGlobalsModule.n2, w);
			}
			
			maxy = y[0];
			// Indices 5j-4 through 5j for j = 1..200 cover 1 to 1000, which together with y[0]
			// takes the maximum over all 1001 values.
			for (j = 1; j <= 200; j++)
			{
				x = y[5 * j - 4];
				if (maxy < x)
				{
					maxy = x;
				}
				
				x = y[5 * j - 3];
				if (maxy < x)
				{
					maxy = x;
				}
				
				x = y[5 * j - 2];
				if (maxy < x)
				{
					maxy = x;
				}
				
				x = y[5 * j - 1];
				if (maxy < x)
				{
					maxy = x;
				}
				
				x = y[5 * j];
				if (maxy < x)
				{
					maxy = x;
				}
			}
			// Ten percent headroom, so the peak is drawn at 1 / 1.1, about 0.91 of the frame
			// height.
			maxy = maxy * 1.1;
			
			// The strict comparison keeps the first index on ties; the mode maps that index back
			// to a data value, so imax = 500 gives the midpoint of the range.
			imax = 0;
			for (j = 0; j <= 1000; j++)
			{
				if (y[imax] < y[j])
				{
					imax = j;
				}
			}
			
			mode = imax / 1000.0 * (xmax - xmin) + xmin;
			
			double xlo, xhi;
			// The 2.5% and 97.5% order statistics of the sorted samples. With n2 = 10000 these are
			// sgm2[250] and sgm2[9750].
			xlo = rnp2to191.UnsafeGlobalsModule.sgm2[(int)(rnp2to191.UnsafeGlobalsModule.n2 * 0.025)];
			xhi = rnp2to191.UnsafeGlobalsModule.sgm2[(int)(rnp2to191.UnsafeGlobalsModule.n2 * 0.975)];
			
			Pen penB5 = new Pen(Color.Black, 5);
            
			Point[] pt = new Point[1001];
			for (j = 0; j <= 1000; j++)
			{
				// The x fraction j / 1000 matches the sampling grid above.
				pt[j] = new Point(xpos(j / 1000.0), ypos(y[j] / maxy));
			}
			pictureBox1.Image = pictureBox1.Image;
			g.DrawLines(penB5, pt);
			// The font height in pixels is 5% of the frame height; with ph = 1000 that is 850 -
			// 812 = 38.
			Font fs = new Font("ＭＳ ゴシック", ypos(0) - ypos(0.05), System.Drawing.GraphicsUnit.Pixel);
			Brush bBlack = new SolidBrush(Color.Black);
            
            string ss;
			
			ss = "Mod(sgm2) = " + mode.ToString("F3") + "   95%CI = [" + xlo.ToString("F3") + ", " + xhi.ToString("F3") + "]";
			var size = g.MeasureString(ss, fs);
			
            // The title is centred horizontally and placed above the frame's top edge at
            // ypos(1.1).
            g.DrawString(ss, fs, bBlack, (float)(xpos(0.5) - size.Width * 0.5), ypos(1.1));
			
			// Converts a data value into its fraction of the sample range, so the tick lines up
			// with the curve; each tick runs 2% below the axis and its label is centred under it.
			double p = (xlo - xmin) / (xmax - xmin);
			g.DrawLine(penB3, xpos(p), ypos(0), xpos(p), ypos(-0.02));
			
			string msg = xlo.ToString("F2");
			var size2 = g.MeasureString(msg, fs);
			g.DrawString(msg, fs, bBlack, (float)(xpos(p) - size2.Width * 0.5), ypos(-0.03));
			
			p = (xhi - xmin) / (xmax - xmin);
			g.DrawLine(penB3, xpos(p), ypos(0), xpos(p), ypos(-0.02));
			msg = xhi.ToString("F2");
			var size3 = g.MeasureString(msg, fs);
            g.DrawString(msg, fs, bBlack, (float)(xpos(p) - size3.Width * 0.5), ypos(-0.03));
			
			p = (mode - xmin) / (xmax - xmin);
			g.DrawLine(penB3, xpos(p), ypos(0), xpos(p), ypos(-0.02));
			msg = mode.ToString("F2");
			var size4 = g.MeasureString(msg, fs);
			g.DrawString(msg, fs, bBlack, (float)(xpos(p) - size4.Width * 0.5), ypos(-0.03));
			
			// One entry is appended per draw, so every ReDraw adds another width and mode to the
			// output.
			fout.WriteLine();
			fout.WriteLine("k_w(sgm2) = " + w.ToString());
			fout.WriteLine("Mod(sgm2) = " + mode.ToString("F5"));
			rnp2to191.UnsafeGlobalsModule.delete(y);
			g.Dispose();
			bWhite.Dispose();
			bBlack.Dispose();
			penB3.Dispose();
			penB5.Dispose();
			fs.Dispose();
		}
		
		private void buttonReDraw_Click(object sender, EventArgs e)
		{
			double w;
			// Checking here keeps the double.Parse in DrawGraph from throwing; text that is not a
			// number leaves the current graph unchanged.
			if (!double.TryParse(textBox1.Text, out w))
			{
				MessageBox.Show("kw must be a number.");
				return;
			}
			DrawGraph();
		}
		
		private void buttonSave_Click(object sender, EventArgs e)
		{
			saveFileDialog1.FileName = "";
			saveFileDialog1.Filter = "Bitmap(*.bmp)|*.bmp";
			
			// Any result other than Cancel saves the bitmap in BMP format to the chosen name.
			if (!(saveFileDialog1.ShowDialog() == DialogResult.Cancel))
			{
				pictureBox1.Image.Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
				MessageBox.Show(saveFileDialog1.FileName + " was saved.");
			}
		}

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button buttonReDraw;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
