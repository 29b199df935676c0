/*
 * Reads paired observations from a text file, estimates the two means, two standard deviations and
 * the correlation of a bivariate normal model by MCMC, and writes the data and posterior summaries
 * to a chosen output file. GO asks for an input and an output file and calls Estimate. Estimate
 * tunes the proposal SDs with repeated short runs through RunMCMC and scale_sgm, then does one
 * long run and hands each parameter's chain to Summary. The writer fout stays open after Estimate;
 * the five graph windows receive it, and Close is what closes it. The graph buttons are disabled
 * on load and enabled at the end of Estimate, which also disables GO.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace NormalTwoVars
{
	public partial class MyForm : System.Windows.Forms.Form
	{
        private Label label1;
        private Button buttonGO;
        private Button buttonClose;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private Button buttonMu1;
        private Button buttonMu2;
        private Button buttonSgm1;
        private Button buttonSgm2;
        private Button buttonRho;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MyForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
        /// <summary>
        /// Set by Estimate and left open; it is null until then, which buttonClose_Click checks.
        /// </summary>
        private StreamWriter fout;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.buttonGO = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.buttonMu1 = new System.Windows.Forms.Button();
            this.buttonMu2 = new System.Windows.Forms.Button();
            this.buttonSgm1 = new System.Windows.Forms.Button();
            this.buttonSgm2 = new System.Windows.Forms.Button();
            this.buttonRho = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(23, 51);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(170, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "GOボタンをクリックして下さい";
            // 
            // buttonGO
            // 
            this.buttonGO.Location = new System.Drawing.Point(41, 95);
            this.buttonGO.Margin = new System.Windows.Forms.Padding(2);
            this.buttonGO.Name = "buttonGO";
            this.buttonGO.Size = new System.Drawing.Size(56, 25);
            this.buttonGO.TabIndex = 1;
            this.buttonGO.Text = "GO";
            this.buttonGO.UseVisualStyleBackColor = true;
            this.buttonGO.Click += new System.EventHandler(this.buttonGO_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(179, 95);
            this.buttonClose.Margin = new System.Windows.Forms.Padding(2);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(56, 25);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // buttonMu1
            // 
            this.buttonMu1.Location = new System.Drawing.Point(41, 181);
            this.buttonMu1.Margin = new System.Windows.Forms.Padding(2);
            this.buttonMu1.Name = "buttonMu1";
            this.buttonMu1.Size = new System.Drawing.Size(56, 26);
            this.buttonMu1.TabIndex = 3;
            this.buttonMu1.Text = "mu1";
            this.buttonMu1.UseVisualStyleBackColor = true;
            this.buttonMu1.Click += new System.EventHandler(this.buttonMu1_Click);
            // 
            // buttonMu2
            // 
            this.buttonMu2.Location = new System.Drawing.Point(179, 181);
            this.buttonMu2.Margin = new System.Windows.Forms.Padding(2);
            this.buttonMu2.Name = "buttonMu2";
            this.buttonMu2.Size = new System.Drawing.Size(56, 26);
            this.buttonMu2.TabIndex = 4;
            this.buttonMu2.Text = "mu2";
            this.buttonMu2.UseVisualStyleBackColor = true;
            this.buttonMu2.Click += new System.EventHandler(this.buttonMu2_Click);
            // 
            // buttonSgm1
            // 
            this.buttonSgm1.Location = new System.Drawing.Point(41, 241);
            this.buttonSgm1.Margin = new System.Windows.Forms.Padding(2);
            this.buttonSgm1.Name = "buttonSgm1";
            this.buttonSgm1.Size = new System.Drawing.Size(56, 23);
            this.buttonSgm1.TabIndex = 5;
            this.buttonSgm1.Text = "sigma1";
            this.buttonSgm1.UseVisualStyleBackColor = true;
            this.buttonSgm1.Click += new System.EventHandler(this.buttonSgm1_Click);
            // 
            // buttonSgm2
            // 
            this.buttonSgm2.Location = new System.Drawing.Point(179, 241);
            this.buttonSgm2.Margin = new System.Windows.Forms.Padding(2);
            this.buttonSgm2.Name = "buttonSgm2";
            this.buttonSgm2.Size = new System.Drawing.Size(56, 23);
            this.buttonSgm2.TabIndex = 6;
            this.buttonSgm2.Text = "sigma2";
            this.buttonSgm2.UseVisualStyleBackColor = true;
            this.buttonSgm2.Click += new System.EventHandler(this.buttonSgm2_Click);
            // 
            // buttonRho
            // 
            this.buttonRho.Location = new System.Drawing.Point(112, 136);
            this.buttonRho.Margin = new System.Windows.Forms.Padding(2);
            this.buttonRho.Name = "buttonRho";
            this.buttonRho.Size = new System.Drawing.Size(56, 23);
            this.buttonRho.TabIndex = 7;
            this.buttonRho.Text = "rho";
            this.buttonRho.UseVisualStyleBackColor = true;
            this.buttonRho.Click += new System.EventHandler(this.buttonRho_Click);
            // 
            // MyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(279, 301);
            this.Controls.Add(this.buttonRho);
            this.Controls.Add(this.buttonSgm2);
            this.Controls.Add(this.buttonSgm1);
            this.Controls.Add(this.buttonMu2);
            this.Controls.Add(this.buttonMu1);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonGO);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "MyForm";
            this.Text = "MyForm";
            this.Load += new System.EventHandler(this.MyForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			buttonClose.Enabled=false;

			// fout is still null if GO was cancelled or never pressed, so nothing is closed or
			// reported.
			if(fout!=null){
                fout.Close();
                MessageBox.Show(saveFileDialog1.FileName + " was saved.");
            }
			this.Close();
		}


        /// <summary>
        /// Returns the pos-th non-empty field of str, counting from 0, or "" if str has too few
        /// fields; for "1.5,,2.0" and pos 1 the empty middle entry is skipped and "2.0" is
        /// returned.
        /// </summary>
        string SeekStr(string str, int pos)
        {
            int j, k, n;
            string[] x;
            string asg;
            asg = "";

            // Splits on space, tab, comma, full-width space and slash; a run of delimiters yields
            // empty entries, which are skipped when counting fields.
            char[] delimiterChars = { ' ', '\t', ',', '\u3000', '/' };//デリミタで配列を作る

            x = str.Split(delimiterChars);//デリミタでｘ配列に格納
            n = x.Length;
            // k counts the non-empty fields seen so far, starting at -1 so that the first one
            // found is field 0.
            k = -1;
            j = 0;
            do
            {
                if( x[j].Length >0)
                    k++;
                j++;
            }//ポジションカウント　スプリットするとどうもスペースもポジションとして検出するみたい
            while (k!=pos && j<n ) ;
            // j has already moved one past the matching entry, hence j-1; an empty line splits
            // into one empty entry, k stays -1 and "" is returned.
            if (k == pos)
                asg = x[j-1];
            return asg;  
        }

        /// <summary>
        /// Turns an acceptance rate into a multiplier for a proposal SD and adds 1 to *ck when the
        /// rate lies outside 0.30 to 0.50; inside that range it returns 1 and leaves *ck alone.
        /// </summary>
        unsafe double scale_sgm(double acpt_r, int* ck)
        {
            double asg;
            asg = 1.0;

            if (acpt_r > 0.50)
            {
                // Widens the proposal when too many moves pass: rate 0.6 gives 18*0.1+1 = 2.8,
                // rate 1.0 gives 10.
                asg = 9*2.0 * (acpt_r - 0.5) + 1;
                *ck = *ck + 1;
            }
            else if (acpt_r < 0.30)
            {
                // Narrows it when too few pass: rate 0.1 gives 1/(9*0.2/0.3+1) = 1/7, rate 0 gives
                // 1/10.
                asg = 1.0 / (9.0 * (0.3 - acpt_r) / 0.3 + 1.0);
                *ck = *ck + 1;
            }
            return asg;
        }
        
        private void buttonGO_Click(object sender, EventArgs e)
        {
            // Cancelling either dialog returns before any file is read or created.
            if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
                return;
            if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
                return;
            Estimate(openFileDialog1.FileName, saveFileDialog1.FileName);
        }

        /// <summary>
        /// Reads the pairs x1 x2 from dataFile, tunes the proposal SDs by short runs, then runs the
        /// main chain. Writes the data and the estimates to outFile, which stays open as fout, and
        /// leaves the sorted samples for the graph windows.
        /// </summary>
        internal unsafe void Estimate(string dataFile, string outFile)
        {
            int i, n, ck;
            int NTune = 1000, NSimu = 10000;
            List<double> x1 = new List<double>();
            List<double> x2 = new List<double>();
            foreach (string line in File.ReadAllLines(dataFile))
            {
                // A line with fewer than two fields, such as a blank line, is skipped.
                if (SeekStr(line, 1) == "")
                    continue;
                // double.Parse uses the current culture and throws on a field that is not a
                // number; fields after the second are ignored.
                x1.Add(double.Parse(SeekStr(line, 0)));
                x2.Add(double.Parse(SeekStr(line, 1)));
            }
            n = x1.Count;

            fout = new StreamWriter(outFile);
            fout.WriteLine("Data file: " + dataFile);
            fout.WriteLine("n = " + n);
            // Two row pointers, each to n doubles, in the layout MCMC takes; all three blocks are
            // released near the end of this method.
            double** X = (double**)rnp2to191.UnsafeGlobalsModule.@new(2 * sizeof(double*));
            X[0] = (double*)rnp2to191.UnsafeGlobalsModule.@new(n * sizeof(double));
            X[1] = (double*)rnp2to191.UnsafeGlobalsModule.@new(n * sizeof(double));
            double s1 = 0, s2 = 0, ss1 = 0, ss2 = 0, s12 = 0;
            for (i = 0; i < n; i++)
            {
                X[0][i] = x1[i];
                X[1][i] = x2[i];
                fout.WriteLine(x1[i] + "\t" + x2[i]);
                s1 += x1[i];
                s2 += x2[i];
                ss1 += x1[i] * x1[i];
                ss2 += x2[i] * x2[i];
                s12 += x1[i] * x2[i];
            }

            // Starting values: the sample means, SDs and correlation; proposal SDs: a tenth of the
            // sample SDs, and 0.1 for rho.
            double m1 = s1 / n, m2 = s2 / n;
            // The SDs divide by n rather than n-1, and the correlation below uses the same
            // moments.
            double sd1 = Math.Sqrt(ss1 / n - m1 * m1), sd2 = Math.Sqrt(ss2 / n - m2 * m2);
            double[] v = { m1, m2, sd1, sd2, (s12 / n - m1 * m2) / (sd1 * sd2) };
            double[] g = { sd1 * 0.1, sd2 * 0.1, sd1 * 0.1, sd2 * 0.1, 0.1 };

            // Short runs, each started where the last ended, until all five acceptance rates lie
            // in 0.30 to 0.50.
            MCMC mc;
            do
            {
                mc = RunMCMC(X, n, NTune, v, g);
                // ck is reset before each set of five checks, so it ends as the number of rates
                // still out of range in this run.
                ck = 0;
                // Acceptance counts are divided by the run length to give rates, and each proposal
                // SD is scaled by its own rate.
                g[0] *= scale_sgm(mc.acpt_mean1 / (double)NTune, &ck);
                g[1] *= scale_sgm(mc.acpt_mean2 / (double)NTune, &ck);
                g[2] *= scale_sgm(mc.acpt_sd1 / (double)NTune, &ck);
                g[3] *= scale_sgm(mc.acpt_sd2 / (double)NTune, &ck);
                g[4] *= scale_sgm(mc.acpt_rho / (double)NTune, &ck);
                // Each tuning chain is discarded; only v and g carry over to the next run.
                mc.Dispose();
            }
            while (ck != 0);

            // The main run starts from the last tuning values with the tuned proposal SDs.
            mc = RunMCMC(X, n, NSimu, v, g);
            fout.WriteLine();
            fout.WriteLine("NSimu = " + NSimu);
            Module1.mu1 = Summary("mu1", mc.mean1, NSimu, mc.GenMuSgm1, mc.acpt_mean1);
            Module1.mu2 = Summary("mu2", mc.mean2, NSimu, mc.GenMuSgm2, mc.acpt_mean2);
            Module1.sgm1 = Summary("sgm1", mc.sd1, NSimu, mc.GenSDSgm1, mc.acpt_sd1);
            // sgm2 goes to rnp2to191.UnsafeGlobalsModule while the other four results go to
            // Module1.
            rnp2to191.UnsafeGlobalsModule.sgm2 = Summary("sgm2", mc.sd2, NSimu, mc.GenSDSgm2, mc.acpt_sd2);
            Module1.rho = Summary("rho", mc.rho, NSimu, mc.GenRhoSgm, mc.acpt_rho);
            Module1.N = rnp2to191.UnsafeGlobalsModule.n2 = NSimu;
            mc.Dispose();
            // Only X and its rows are released; the sorted buffers from Summary stay allocated
            // because the globals above hold them.
            rnp2to191.UnsafeGlobalsModule.delete(X[0]);
            rnp2to191.UnsafeGlobalsModule.delete(X[1]);
            rnp2to191.UnsafeGlobalsModule.delete(X);
            // Flushed but not closed, so the graph windows can still write to fout; the Close
            // button closes it.
            fout.Flush();

            label1.Text = Path.GetFileName(dataFile) + ": n = " + n;
            buttonMu1.Enabled = true;
            buttonMu2.Enabled = true;
            buttonSgm1.Enabled = true;
            buttonSgm2.Enabled = true;
            buttonRho.Enabled = true;
            // With GO disabled, Estimate runs at most once per form.
            buttonGO.Enabled = false;
        }

        // One run from the values v with the proposal SDs g; v then holds the run's last values.
        unsafe MCMC RunMCMC(double** X, int n, int NSimu, double[] v, double[] g)
        {
            // Index 0 of each chain holds the start value; after do_mcmc index NSimu holds the
            // last, which is copied back into v so the next run continues from there.
            MCMC mc = new MCMC(X, n, NSimu);
            mc.mean1[0] = v[0];
            mc.mean2[0] = v[1];
            mc.sd1[0] = v[2];
            mc.sd2[0] = v[3];
            mc.rho[0] = v[4];
            mc.GenMuSgm1 = g[0];
            mc.GenMuSgm2 = g[1];
            mc.GenSDSgm1 = g[2];
            mc.GenSDSgm2 = g[3];
            mc.GenRhoSgm = g[4];
            mc.do_mcmc();
            v[0] = mc.mean1[NSimu];
            v[1] = mc.mean2[NSimu];
            v[2] = mc.sd1[NSimu];
            v[3] = mc.sd2[NSimu];
            v[4] = mc.rho[NSimu];
            return mc;
        }

        // Writes one parameter's proposal SD, acceptance rate, posterior mean, median and 95%
        // interval, and returns its samples 1..NSimu sorted ascending.
        unsafe double* Summary(string name, double* chain, int NSimu, double gen, int acpt)
        {
            // Index 0 is the start value, so the samples taken are chain[1] to chain[NSimu].
            double[] a = new double[NSimu];
            double sum = 0;
            for (int i = 0; i < NSimu; i++)
            {
                a[i] = chain[i + 1];
                sum += a[i];
            }
            Array.Sort(a);
            double* d = (double*)rnp2to191.UnsafeGlobalsModule.@new(NSimu * sizeof(double));
            for (int i = 0; i < NSimu; i++)
                d[i] = a[i];
            fout.WriteLine();
            fout.WriteLine("Gen(" + name + ") = " + gen);
            fout.WriteLine("Acpt(" + name + ") = " + (acpt / (double)NSimu).ToString("F4"));
            fout.WriteLine("Mean(" + name + ") = " + (sum / NSimu).ToString("F5"));
            // For NSimu = 10000 this averages d[4999] and d[5000]; for an odd count both indices
            // are the same middle element.
            fout.WriteLine("Med(" + name + ") = " + ((d[(NSimu - 1) / 2] + d[NSimu / 2]) * 0.5).ToString("F5"));
            // For NSimu = 10000 the bounds are d[250] and d[9750].
            fout.WriteLine("95%CI(" + name + ") = [" + d[(int)(NSimu * 0.025)].ToString("F5") + ", " + d[(int)(NSimu * 0.975)].ToString("F5") + "]");
            return d;
        }

        private void MyForm_Load(object sender, EventArgs e)
        {
            // GOボタンが押されるまで、ほかのボタンを押してはいけないボタンでス。
            buttonMu1.Enabled = false;
            buttonMu2.Enabled = false;
            buttonSgm1.Enabled = false;
            buttonSgm2.Enabled = false;
            buttonRho.Enabled = false;
        }

        /// <summary>
        /// Each graph button opens its window modally with the shared fout and disposes the window
        /// once it closes.
        /// </summary>
        private void buttonMu1_Click(object sender, EventArgs e)
        {
            GraphMu1 gf1 = new GraphMu1();
            gf1.fout = this.fout;
            gf1.ShowDialog();
            gf1.Dispose();
        }

        private void buttonMu2_Click(object sender, EventArgs e)
        {
            GraphMu2 gf2 = new GraphMu2();
            gf2.fout = this.fout;
            gf2.ShowDialog();
            gf2.Dispose();
        }

        private void buttonSgm1_Click(object sender, EventArgs e)
        {
            GraphSgm1 gf3 = new GraphSgm1();
            gf3.fout = this.fout;
            gf3.ShowDialog();
            gf3.Dispose();
        }

        private void buttonSgm2_Click(object sender, EventArgs e)
        {
            GraphSgm2 gf4 = new GraphSgm2();
            gf4.fout = this.fout;
            gf4.ShowDialog();
            gf4.Dispose();
        }

        private void buttonRho_Click(object sender, EventArgs e)
        {
            GraphRho gf5 = new GraphRho();
            gf5.fout = this.fout;
            gf5.ShowDialog();
            gf5.Dispose();
        }

	}
}
