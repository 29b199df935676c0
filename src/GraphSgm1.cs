using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using static NormalTwoVars.Module1;
using static rnp2to191.UnsafeGlobalsModule;

namespace NormalTwoVars
{
    //Graph Sigma_1 Form
    public partial class GraphSgm1 : Form
    {
        public GraphSgm1()
        {
            InitializeComponent();
        }

        //output file
        public StreamWriter fout;

        //picture box size
        public int pw, ph;

        //compute scaling
        double x0, x1, y0, y1;

        //Close button
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        //initial display
        unsafe private void GraphSgm1_Load(object sender, EventArgs e)
        {
            //open Graph window
            WindowState = FormWindowState.Maximized;

            //picture box location
            pictureBox1.Top = 0;
            pictureBox1.Left = buttonReDraw.Width + buttonReDraw.Left + 1;

            //picture box size
            pictureBox1.Height = this.ClientSize.Height;
            pictureBox1.Width = this.ClientSize.Width - pictureBox1.Left;

            //initial bandwidth
            pw = pictureBox1.Width;
            ph = pictureBox1.Height;
            // sgm1 is sorted ascending, so its ends give the range; a range of 2.0 starts the
            // bandwidth at 0.040.
            double dw = (sgm1[N - 1] - sgm1[0]) / 50.0;
            textBox1.Text = dw.ToString("F3");

            //display
            DrawGraph();
        }

        //transformation of x into picture box coordinate
        private int xpos(double x)
        {
            // Maps 0..1 onto x0..x1; with pw = 800, xpos(0.25) is 80 + 640 × 0.25 = 240.
            return (int)((x1 - x0) * x + x0);
        }

        //transformation of y into picture box coordinate
        private int ypos(double y)
        {
            // Screen y grows downward, so 0 lands on y0 near the bottom and 1 lands on y1 near the
            // top.
            return (int)(y0 - (y0 - y1) * y);
        }

        //draw graph
        unsafe void DrawGraph()
        {
            //paint white
            Image old = pictureBox1.Image;
            pictureBox1.Image = new Bitmap(pw, ph);
            if (old != null)
                old.Dispose();
            Graphics g = Graphics.FromImage(pictureBox1.Image);
            Brush b = new SolidBrush(Color.White);
            g.FillRectangle(b, 0, 0, pw, ph);

            //compute scale
            x0 = pw * 0.1;
            // The frame spans 10% to 90% of the width, and from 85% (bottom) up to 10% (top) of
            // the height.
            x1 = pw * 0.9;
            y0 = ph * 0.85;
            y1 = ph * 0.10;

            //draw frame
            Pen p = new Pen(Color.Black, 3);
            g.DrawRectangle(p, xpos(0), ypos(1), xpos(1) - xpos(0), ypos(0) - ypos(1));
            this.Update();
            double xmin = sgm1[0];
            double xmax = sgm1[N - 1];

            //compute density
            double* f = (double*)@new(1001 * sizeof(double));
            double w = double.Parse(textBox1.Text);
            double xint = xmax - xmin;
            // A grid of 1001 points runs from xmin to xmax in steps of xint/1000, one
            // for each double allocated above.
            for (int i = 0; i <= 1000; i++)
                f[i] = KernelDensity(i * xint / 1000.0 + xmin, sgm1, N, w);

            //scaling max
            double fmax = f[0];
            // Seeded with f[0], each step reads v[-2]..v[+2] as v runs 3, 8, ..., 998, covering
            // f[1] through f[1000] exactly once.
            for (double* v = f + 3; v <= f + 1000; v += 5)
            {
                if (fmax < v[-2])
                    fmax = v[-2];
                if (fmax < v[-1])
                    fmax = v[-1];
                if (fmax < v[+0])
                    fmax = v[+0];
                if (fmax < v[+1])
                    fmax = v[+1];
                if (fmax < v[+2])
                    fmax = v[+2];
            }
            // Ten percent headroom places the highest point at about 0.91 of the frame height.
            fmax *= 1.1;

            //mode
            int imax = 0;
            // The strict comparison keeps the earliest grid index when the maximum repeats.
            for (int i = 0; i <= 1000; i++)
                if (f[imax] < f[i])
                    imax = i;
            // Turns the grid index back into a data value; index 250 with xmin 1 and xint 4 gives
            // 2.
            double mode = imax / 1000.0 * xint + xmin;

            //compute 95% confidence interval
            double xlo = sgm1[(int)(N * 0.025)];
            // The indices truncate, so N = 500 gives sgm1[12] for xlo and sgm1[487] for xhi; both
            // stay within 0..N-1.
            double xhi = sgm1[(int)(N * 0.975)];

            //compute points to draw graph
            Point[] pt = new  Point[1001];
            for (int i = 0; i <= 1000; i++)
                pt[i] = new Point(xpos(i / 1000.0), ypos(f[i] / fmax));

            //draw function
            pictureBox1.Image = pictureBox1.Image;
            Pen p1 = new Pen(Color.Black, 5);
            g.DrawLines(p1, pt);

            //Draw title
            Font fs = new Font("ＭＳ ゴシック", ypos(0) - ypos(0.05), GraphicsUnit.Pixel);
            Brush blk = new SolidBrush(Color.Black);
            string s = "Mod(sgm1) = " + mode.ToString("F3") + "   95%CI = [" + xlo.ToString("F3") + ", " + xhi.ToString("F3") + "]";
            // The title and tick labels use a font 5% of the frame height tall, in pixels.
            SizeF sz = g.MeasureString(s, fs);
            g.DrawString(s, fs, blk, xpos(0.5) - sz.Width * 0.5f, ypos(1.1));

            //horizontal asis line scale
            double xlo2 = (xlo - xmin) / xint;
            g.DrawLine(p, xpos(xlo2), ypos(0), xpos(xlo2), ypos(-0.02));
            s = xlo.ToString("F2");
            sz = g.MeasureString(s, fs);
            g.DrawString(s, fs, blk, xpos(xlo2) - sz.Width * 0.5f, ypos(-0.03));

            //horizontal asis line scale
            double xhi2 = (xhi - xmin) / xint;
            g.DrawLine(p, xpos(xhi2), ypos(0), xpos(xhi2), ypos(-0.02));
            s = xhi.ToString("F2");
            sz = g.MeasureString(s, fs);
            g.DrawString(s, fs, blk, xpos(xhi2) - sz.Width * 0.5f, ypos(-0.03));

            //horizontal asis line scale
            double mode2 = (mode - xmin) / xint;
            g.DrawLine(p, xpos(mode2), ypos(0), xpos(mode2), ypos(-0.02));
            s = mode.ToString("F2");
            sz = g.MeasureString(s, fs);
            g.DrawString(s, fs, blk, xpos(mode2) - sz.Width * 0.5f, ypos(-0.03));

            //write to file
            fout.WriteLine();
            // fout must be assigned before the form loads, and every redraw appends another entry.
            fout.WriteLine("k_w(sgm1) = " + w);
            fout.WriteLine("Mod(sgm1) = " + mode.ToString("F5"));

            //destroy
            delete(f);
            g.Dispose();
            b.Dispose();
            blk.Dispose();
            p.Dispose();
            p1.Dispose();
            fs.Dispose();
        }

        //draw graph
        private void buttonReDraw_Click(object sender, EventArgs e)
        {
            double w;
            if (!double.TryParse(textBox1.Text, out w))
            {
                MessageBox.Show("kw must be a number.");
                return;
            }
            DrawGraph();
        }

        //Save Dialog
        private void buttonSave_Click(object sender, EventArgs e)
        {
            //save picture
            saveFileDialog1.FileName = "";
            saveFileDialog1.Filter = "Bitmap(*.bmp)|*.bmp";
            if (saveFileDialog1.ShowDialog() != DialogResult.Cancel)
            {
                pictureBox1.Image.Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                MessageBox.Show(saveFileDialog1.FileName + " was saved.");
            }
        }
    }
}
