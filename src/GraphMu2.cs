using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using static NormalTwoVars.Module1;

namespace NormalTwoVars
{
    //Graph Mu_2 Form
    public partial class GraphMu2 : Form
    {
        public GraphMu2()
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
        unsafe private void GraphMu2_Load(object sender, EventArgs e)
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
            // mu2 is sorted ascending, so its ends give the range; a range of 2.0 starts the
            // bandwidth at 0.040.
            double dw = (mu2[N - 1] - mu2[0]) / 50.0;
            textBox1.Text = dw.ToString("F3");

            //display
            DrawGraph();
        }

        //transformation of x into picture box coordinate
        private int xpos(double x)
        {
            // Maps 0..1 onto x0..x1; with pw = 800, xpos(0.25) is 80 + 640 × 0.25 = 240.
            double x00 = x0;
            return (int)((x1 - x00) * x + x00);
        }

        //transformation of y into picture box coordinate
        private int ypos(double y)
        {
            // Screen y grows downward, so 0 lands on y0 near the bottom and 1 lands on y1 near the
            // top.
            double y00 = y0;
            return (int)(y00 - (y00 - y1) * y);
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
            x0 = (double)pw * 0.1;
            // The frame spans 10% to 90% of the width, and from 85% (bottom) up to 10% (top) of
            // the height.
            x1 = (double)pw * 0.9;
            y0 = (double)ph * 0.85;
            y1 = (double)ph * 0.10;

            //draw frame
            Pen p = new Pen(Color.Black, 3);
            g.DrawRectangle(p, xpos(0), ypos(1), xpos(1) - xpos(0), ypos(0) - ypos(1));
            this.Update();
            double xmin = mu2[0];
            double xmax = mu2[N - 1];

            //compute density
            double* f = (double*)@new(8008);
            double w = double.Parse(textBox1.Text);
            double xint = xmax - xmin;
            // A grid of 1001 points runs from xmin to xmax in steps of xint/1000; 1001 × 8 bytes
            // fills the 8008-byte buffer.
            for (int i = 0; i <= 1000; i++)
                f[i] = cd(i * xint / 1000.0 + xmin, mu2, N, w);

            //scaling max
            double fminmax = f[0];
            // Seeded with f[0], each step reads v[-2]..v[+2] as v runs 3, 8, ..., 998, covering
            // f[1] through f[1000] exactly once.
            for (double* v = f + 3; v <= f + 1000; v += 5)
            {
                if (fminmax < v[-2])
                    fminmax = v[-2];
                if (fminmax < v[-1])
                    fminmax = v[-1];
                if (fminmax < v[+0])
                    fminmax = v[+0];
                if (fminmax < v[+1])
                    fminmax = v[+1];
                if (fminmax < v[+2])
                    fminmax = v[+2];
            }
            // Ten percent headroom places the highest point at about 0.91 of the frame height.
            fminmax *= 1.1;

            //mode
            int fminpos = 0;
            // The strict comparison keeps the earliest grid index when the maximum repeats.
            for (int i = 0; i <= 1000; i++)
                if (f[fminpos] < f[i])
                    fminpos = i;
            // Turns the grid index back into a data value; index 250 with xmin 1 and xint 4 gives
            // 2.
            double fmin = fminpos / 1000.0 * xint + xmin;

            //compute 95% confidence interval
            double xu = mu2[(int)(N * 0.025)];
            // The indices truncate, so N = 500 gives mu2[12] for xu and mu2[487] for xl; both
            // stay within 0..N-1.
            double xl = mu2[(int)(N * 0.975)];

            //compute points to draw graph
            Point[] pt = new  Point[1001];
            for (int i = 0; i <= 1000; i++)
                pt[i] = new Point(xpos(i / 1000.0), ypos(f[i] / fminmax));

            //draw function
            pictureBox1.Image = pictureBox1.Image;
            Pen p1 = new Pen(Color.Black, 5);
            g.DrawLines(p1, pt);

            //Draw title
            Font fs = new Font("ＭＳ ゴシック", ypos(0) - ypos(0.05), GraphicsUnit.Pixel);
            Brush blk = new SolidBrush(Color.Black);
            string s = "Mod(mu2) = " + fmin.ToString("F3") + "   95%CI = [" + xu.ToString("F3") + ", " + xl.ToString("F3") + "]";
            // The title and tick labels use a font 5% of the frame height tall, in pixels.
            SizeF sz = g.MeasureString(s, fs);
            int w2 = (int)xpos(0.5);
            g.DrawString(s, fs, blk, w2 - sz.Width * 0.5f, ypos(1.1));

            //horizontal asis line scale
            double xu2 = (xu - xmin) / xint;
            g.DrawLine(p, xpos(xu2), ypos(0), xpos(xu2), ypos(-0.02));
            s = xu.ToString("F2");
            sz = g.MeasureString(s, fs);
            int ixu = (int)xpos(xu2);
            g.DrawString(s, fs, blk, ixu - sz.Width * 0.5f, ypos(-0.03));

            //horizontal asis line scale
            double xl2 = (xl - xmin) / xint;
            g.DrawLine(p, xpos(xl2), ypos(0), xpos(xl2), ypos(-0.02));
            s = xl.ToString("F2");
            sz = g.MeasureString(s, fs);
            int ixl = (int)xpos(xl2);
            g.DrawString(s, fs, blk, ixl - sz.Width * 0.5f, ypos(-0.03));

            //horizontal asis line scale
            double fmin2 = (fmin - xmin) / xint;
            g.DrawLine(p, xpos(fmin2), ypos(0), xpos(fmin2), ypos(-0.02));
            s = fmin.ToString("F2");
            sz = g.MeasureString(s, fs);
            int ifmin = (int)xpos(fmin2);
            g.DrawString(s, fs, blk, ifmin - sz.Width * 0.5f, ypos(-0.03));

            //write to file
            fout.WriteLine();
            // fout must be assigned before the form loads, and every redraw appends another entry.
            fout.WriteLine("k_w(mu2) = " + w);
            fout.WriteLine("Mod(mu2) = " + fmin.ToString("F5"));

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
