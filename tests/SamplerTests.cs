/*
 * Checks UnsafeGlobalsModule's generators and kernel density and the MCMC class against known
 * answers: draw moments, a density integrating to one, LogL differences matching a directly
 * written bivariate normal log-likelihood, and do_mcmc chain means near 50, 20, 10, 5 and 0.6.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using rnp2to191;
using Xunit;

namespace NormalTwoVars.Tests
{
    public unsafe class SamplerTests
    {
        [Fact]
        public void Uniform_and_normal_deviates_have_the_asked_distribution()
        {
            RNP2to191 state;
            RNP2to191* rn = &state;
            // Seeds with 12345 to 12350, so neither triple is all zero.
            for (int i = 0; i < 6; i++)
                rn->s[i] = 12345 + i;
            var u = Enumerable.Range(0, 100000).Select(_ => UnsafeGlobalsModule.UniformRandom(rn)).ToArray();
            // UniformRandom divides by m1 + 1, so no draw reaches 0 or 1.
            Assert.All(u, x => Assert.InRange(x, double.Epsilon, 1 - 1e-12));
            Assert.InRange(u.Average(), 0.495, 0.505);
            // Allows at most ten repeated values among the draws.
            Assert.InRange(u.Distinct().Count(), 99990, 100000);

            // Mean 3 and sd 2; both are checked to within 0.03.
            var z = Enumerable.Range(0, 100000).Select(_ => UnsafeGlobalsModule.NormalRandom(rn, 3, 2)).ToArray();
            double mean = z.Average();
            Assert.InRange(mean, 2.97, 3.03);
            Assert.InRange(Math.Sqrt(z.Select(x => (x - mean) * (x - mean)).Average()), 1.97, 2.03);
        }

        [Fact]
        public void KernelDensity_integrates_to_one()
        {
            var a = TestData.Pairs(200, 0, 0, 1, 1, 0, 3).Select(p => p[0]).ToArray();
            double w = 0.2, h = 0.01, sum = 0;
            // Steps of h over the data range widened by ten bandwidths each side, where the
            // Gaussian tails are negligible.
            for (double x = a.Min() - 10 * w; x < a.Max() + 10 * w; x += h)
                sum += UnsafeGlobalsModule.KernelDensity(x, TestData.Copy(a), a.Length, w) * h;
            Assert.InRange(sum, 0.999, 1.001);
        }

        /// <summary>
        /// Sums the bivariate normal log density over every pair, written out directly as the
        /// reference for LogL.
        /// </summary>
        static double LogDensity(double[][] d, double m1, double m2, double s1, double s2, double r)
        {
            return d.Sum(p =>
            {
                double z1 = (p[0] - m1) / s1, z2 = (p[1] - m2) / s2;
                return -Math.Log(2 * Math.PI * s1 * s2 * Math.Sqrt(1 - r * r)) - (z1 * z1 - 2 * r * z1 * z2 + z2 * z2) / (2 * (1 - r * r));
            });
        }

        [Fact]
        public void LogL_is_the_bivariate_normal_log_likelihood()
        {
            var d = TestData.Pairs(500, 50, 20, 10, 5, 0.6, 4);
            using (var mc = new MCMC(TestData.Columns(d), d.Length, 10))
            {
                double[] truth = { 50, 20, 10, 5, 0.6 };
                // Differences from the value at the true parameters cancel any constant term LogL
                // may add or drop.
                double Diff(double[] q) => mc.LogL(q[0], q[1], q[2], q[3], q[4]) - mc.LogL(50, 20, 10, 5, 0.6);
                // The first five move one parameter each; the last moves all five.
                foreach (var q in new[] { new double[] { 53, 20, 10, 5, 0.6 }, new double[] { 50, 18.5, 10, 5, 0.6 },
                    new double[] { 50, 20, 13, 5, 0.6 }, new double[] { 50, 20, 10, 3.5, 0.6 }, new double[] { 50, 20, 10, 5, 0.2 },
                    new double[] { 48, 21, 9, 6, -0.3 } })
                {
                    Assert.True(Diff(q) < 0);
                    double expected = LogDensity(d, q[0], q[1], q[2], q[3], q[4]) - LogDensity(d, 50, 20, 10, 5, 0.6);
                    // Agreement to six decimal places.
                    Assert.Equal(expected, Diff(q), 6);
                }
            }
        }

        [Fact]
        public void do_mcmc_samples_the_posterior_with_its_progress_window()
        {
            var d = TestData.Pairs(300, 50, 20, 10, 5, 0.6, 5);
            int NSimu = 5000;
            using (var mc = new MCMC(TestData.Columns(d), d.Length, NSimu))
            {
                var shown = new List<string>();
                // Records the progress window's events so their order can be checked.
                mc.dmf.Load += (s, e) => shown.Add("opened");
                mc.dmf.FormClosed += (s, e) => shown.Add("closed");
                // Chain starts away from the values the chains must reach.
                mc.mean1[0] = 45; mc.mean2[0] = 18; mc.sd1[0] = 7; mc.sd2[0] = 4; mc.rho[0] = 0.2;
                mc.GenMuSgm1 = 1.5; mc.GenMuSgm2 = 0.7; mc.GenSDSgm1 = 1; mc.GenSDSgm2 = 0.5; mc.GenRhoSgm = 0.08;
                mc.do_mcmc();
                Assert.Equal(new[] { "opened", "closed" }, shown);

                // Chains hold NSimu + 1 states with the start at 0; this averages the last
                // NSimu/2, dropping the first half.
                double Mean(double* c) => Enumerable.Range(NSimu / 2, NSimu / 2).Average(i => c[i + 1]);
                Assert.InRange(Mean(mc.mean1), 47.5, 52.5);
                Assert.InRange(Mean(mc.mean2), 18.8, 21.2);
                Assert.InRange(Mean(mc.sd1), 8.5, 11.5);
                Assert.InRange(Mean(mc.sd2), 4.2, 5.8);
                Assert.InRange(Mean(mc.rho), 0.5, 0.7);
                for (int i = 0; i <= NSimu; i++)
                {
                    Assert.True(mc.sd1[i] > 0 && mc.sd2[i] > 0 && Math.Abs(mc.rho[i]) < 1);
                }
                // Each count must show at least one accepted and one rejected proposal.
                foreach (int a in new[] { mc.acpt_mean1, mc.acpt_mean2, mc.acpt_sd1, mc.acpt_sd2, mc.acpt_rho })
                    Assert.InRange(a, 1, NSimu - 1);
            }
        }
    }
}
