/*
 * Tests drive the estimation form and the five graph windows through their controls. The first two
 * tests check which buttons are enabled before and after estimation. The second also checks the
 * written estimates and that the shared static arrays in Module1 and UnsafeGlobalsModule are left
 * sorted. The graph test aims those static pointers at its own sorted sample. It then swaps the
 * window's public fout writer for an in-memory one and reads back what redraws append.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using rnp2to191;
using Xunit;

namespace NormalTwoVars.Tests
{
    public unsafe class JobTests
    {
        /// <summary>
        /// These controls must be disabled before estimation and enabled after it.
        /// </summary>
        static readonly string[] GraphButtons = { "buttonMu1", "buttonMu2", "buttonSgm1", "buttonSgm2", "buttonRho" };

        [Fact]
        public void Start_enables_GO_and_Close_only_and_Close_ends()
        {
            var form = new MyForm();
            form.Show();
            Assert.True(form.Controls["buttonGO"].Enabled);
            Assert.True(form.Controls["buttonClose"].Enabled);
            Assert.All(GraphButtons, b => Assert.False(form.Controls[b].Enabled));
            ((Button)form.Controls["buttonClose"]).PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void GO_writes_the_estimates_and_leaves_the_sorted_samples()
        {
            // The ranges asserted below centre on the second to sixth arguments: 50, 20, 10, 5 and
            // 0.6.
            var d = TestData.Pairs(200, 50, 20, 10, 5, 0.6, 6);
            var lines = d.Select(p => p[0] + " " + p[1]).ToList();
            lines[10] = d[10][0] + "," + d[10][1];
            lines[20] = d[20][0] + "\t" + d[20][1];
            lines[25] = d[25][0] + "\u3000" + d[25][1];
            // A blank line is inserted, yet n must still come out as 200, so empty lines are not
            // counted.
            lines.Insert(30, "");
            string dataFile = Path.GetTempFileName(), outFile = Path.GetTempFileName();
            File.WriteAllLines(dataFile, lines);

            var form = new MyForm();
            form.Estimate(dataFile, outFile);
            string text;
            // FileShare.ReadWrite lets the output be read even while the form still holds the file
            // open.
            using (var r = new StreamReader(new FileStream(outFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text = r.ReadToEnd();

            Assert.Equal(200, TestData.Value(text, "n = "));
            Assert.InRange(TestData.Value(text, "Mean(mu1) = "), 47.5, 52.5);
            Assert.InRange(TestData.Value(text, "Mean(mu2) = "), 18.8, 21.2);
            Assert.InRange(TestData.Value(text, "Mean(sgm1) = "), 8.2, 11.8);
            Assert.InRange(TestData.Value(text, "Mean(sgm2) = "), 4.1, 5.9);
            Assert.InRange(TestData.Value(text, "Mean(rho) = "), 0.45, 0.75);
            // Both size globals must agree, since each array is walked up to Module1.N.
            Assert.Equal(Module1.N, UnsafeGlobalsModule.n2);
            foreach (var a in new[] { (IntPtr)Module1.mu1, (IntPtr)Module1.mu2, (IntPtr)Module1.sgm1, (IntPtr)UnsafeGlobalsModule.sgm2, (IntPtr)Module1.rho })
            {
                double* x = (double*)a;
                // Each array must be non-decreasing.
                for (int i = 1; i < Module1.N; i++)
                    Assert.True(x[i - 1] <= x[i]);
                // The first and last values must also differ, which rules out a constant array.
                Assert.True(x[0] < x[Module1.N - 1]);
            }
            // A completed run enables the graph buttons and disables GO.
            Assert.All(GraphButtons, b => Assert.True(form.Controls[b].Enabled));
            Assert.False(form.Controls["buttonGO"].Enabled);
            form.Dispose();
        }

        [Theory]
        [InlineData("mu1")]
        [InlineData("mu2")]
        [InlineData("sgm1")]
        [InlineData("sgm2")]
        [InlineData("rho")]
        public void Graph_window_draws_its_sample_and_appends_its_mode(string name)
        {
            int N = 2000;
            // The graph windows expect a sorted sample, like the one Estimate leaves, so the first
            // column is ordered here.
            var a = TestData.Pairs(N, 0.5, 0, 0.1, 1, 0, 7).Select(p => p[0]).OrderBy(x => x).ToArray();
            double* d = TestData.Copy(a);
            Module1.N = UnsafeGlobalsModule.n2 = N;
            Form form;
            switch (name)
            {
                case "mu1": Module1.mu1 = d; form = new GraphMu1(); break;
                case "mu2": Module1.mu2 = d; form = new GraphMu2(); break;
                case "sgm1": Module1.sgm1 = d; form = new GraphSgm1(); break;
                case "sgm2": UnsafeGlobalsModule.sgm2 = d; form = new GraphSgm2(); break;
                default: Module1.rho = d; form = new GraphRho(); break;
            }
            var ms = new MemoryStream();
            var fout = new StreamWriter(ms);
            // The field is set through reflection, so the window's output lands in the
            // MemoryStream.
            form.GetType().GetField("fout").SetValue(form, fout);
            form.Show();
            form.Controls["textBox1"].Text = "0.025";
            ((Button)form.Controls["buttonReDraw"]).PerformClick();
            int shown = 0;
            // PerformClick blocks while a modal dialog runs its own message loop, and that loop
            // still fires this timer. The timer closes and counts each modal form, which keeps the
            // invalid-width redraw from hanging.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) => { foreach (var m in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { shown++; m.Close(); } };
            timer.Start();
            form.Controls["textBox1"].Text = "abc";
            ((Button)form.Controls["buttonReDraw"]).PerformClick();
            timer.Stop();
            form.Close();
            fout.Flush();
            string text = Encoding.UTF8.GetString(ms.ToArray());

            Assert.InRange(TestData.Value(text, "Mod(" + name + ") = "), 0.47, 0.53);
            // The search starts at the first Mod( so that the k_w value read is the one following
            // the mode.
            Assert.Equal(0.025, TestData.Value(text.Substring(text.IndexOf("Mod(")), "k_w(" + name + ") = "));
            // The non-numeric width must raise exactly one dialog.
            Assert.Equal(1, shown);
            // Exactly two lines beginning with k_w( must be written over the window's lifetime.
            Assert.Equal(2, text.Split('\n').Count(l => l.StartsWith("k_w(")));
        }
    }
}
