/*
 * Runs a Metropolis-within-Gibbs sampler for the two means, two standard deviations and the
 * correlation of paired data under a bivariate normal likelihood. The constructor reduces the data
 * to five sums, so each LogL call costs constant time. It also allocates five chains of NSimu + 1
 * slots in unmanaged memory and seeds the generator with fixed values. The caller fills slot 0 of
 * each chain and the proposal SDs, calls do_mcmc, reads the chains through the public pointers,
 * and then disposes the object to free them.
 */
using System;
using System.Windows.Forms;

namespace NormalTwoVars
{
	internal class MCMC : IDisposable
	{
		/// <summary>
		/// Borrowed from the caller and never freed here.
		/// </summary>
		unsafe private double** X;
		private int n;
		/// <summary>
		/// Sums over the n points of x1, x1 squared, x2, x2 squared and x1 times x2.
		/// </summary>
		private double sumX1;
		private double ssumX1;
		private double sumX2;
		private double ssumX2;
		private double sumX1X2;
		private unsafe rnp2to191.RNP2to191* rn;
		private int NSimu;
		 /// <summary>
		 /// Slot 0 holds the starting value, and slot k + 1 holds the state after iteration k.
		 /// </summary>
		 public unsafe double* mean1;
         public unsafe double* mean2;
         public unsafe double* sd1;
        public unsafe double* sd2;
        public unsafe double* rho;
		 /// <summary>
		 /// Standard deviations of the normal random-walk proposals, one for each parameter.
		 /// </summary>
		 public double GenMuSgm1;
		 public double GenMuSgm2;
		 public double GenSDSgm1;
		 public double GenSDSgm2;
        public double GenRhoSgm;
		 /// <summary>
		 /// Acceptance counts; dividing one by NSimu gives that parameter's acceptance rate.
		 /// </summary>
		 public int acpt_mean1;
		 public int acpt_mean2;
		 public int acpt_sd1;
		 public int acpt_sd2;
		 public int acpt_rho;
		 public readonly DispMessage dmf;

		/// <summary>
		/// X[0] holds the n values of x1 and X[1] those of x2; X stays the caller's. The caller sets
		/// slot [0] of each chain and the proposal SDs before do_mcmc.
		/// </summary>
		public unsafe MCMC(double** X, int n, int NSimu)
		{
			int i;
			this.X = X;
			this.n = n;
			this.NSimu = NSimu;
			dmf = new DispMessage();
			for (i = 0; i < n; i++)
			{
				sumX1 += X[0][i];
				ssumX1 += X[0][i] * X[0][i];
				sumX2 += X[1][i];
				ssumX2 += X[1][i] * X[1][i];
				sumX1X2 += X[0][i] * X[1][i];
			}
			// A fixed seed, so that the same data gives the same results.
			rn = (rnp2to191.RNP2to191*)rnp2to191.UnsafeGlobalsModule.@new(sizeof(rnp2to191.RNP2to191));
			for (i = 0; i < 6; i++)
			{
				rn->s[i] = 12345;
			}
			mean1 = (double*)rnp2to191.UnsafeGlobalsModule.@new((NSimu + 1) * sizeof(double));
			mean2 = (double*)rnp2to191.UnsafeGlobalsModule.@new((NSimu + 1) * sizeof(double));
			sd1 = (double*)rnp2to191.UnsafeGlobalsModule.@new((NSimu + 1) * sizeof(double));
			sd2 = (double*)rnp2to191.UnsafeGlobalsModule.@new((NSimu + 1) * sizeof(double));
			rho = (double*)rnp2to191.UnsafeGlobalsModule.@new((NSimu + 1) * sizeof(double));
		}

		/// <summary>
		/// Frees the generator and the five chains allocated in the constructor.
		/// </summary>
		public unsafe void Clear()
		{
			if (rn != null)
			{
				rnp2to191.UnsafeGlobalsModule.delete(rn);
			}
			if (mean1 != null)
			{
				rnp2to191.UnsafeGlobalsModule.delete(mean1);
			}
			if (mean2 != null)
			{
				rnp2to191.UnsafeGlobalsModule.delete(mean2);
			}
			if (sd1 != null)
			{
				rnp2to191.UnsafeGlobalsModule.delete(sd1);
			}
			if (sd2 != null)
			{
				rnp2to191.UnsafeGlobalsModule.delete(sd2);
			}
			if (rho != null)
			{
				rnp2to191.UnsafeGlobalsModule.delete(rho);
			}
		}
		 /// <summary>
		 /// Bivariate normal log-likelihood without the constant -n log(2 pi), which cancels
		 /// because callers only use differences. Sum (x1 - mu1)^2 expands to ssumX1 - 2 mu1 sumX1
		 /// + n mu1^2, and the cross term expands the same way. It needs sgm1, sgm2 &gt; 0 and
		 /// |rho| &lt; 1.
		 /// </summary>
		 public double LogL(double mu1, double mu2, double sgm1, double sgm2, double rho)
		{
			double ANS;
			double det;
			ANS = Math.Log(sgm1) * -n - Math.Log(sgm2) * n;
			det = 1 - rho * rho;
			ANS = ANS - Math.Log(det) * (n * 0.5);
			return ANS - ((ssumX1 - mu1 * 2 * sumX1 + mu1 * mu1 * n) / (sgm1 * sgm1) - (sumX1X2 - sumX2 * mu1 - sumX1 * mu2 + n * mu1 * mu2) * (rho * 2) / (sgm1 * sgm2) + (ssumX2 - mu2 * 2 * sumX2 + mu2 * mu2 * n) / (sgm2 * sgm2)) / (det * 2);
		}
		/// <summary>
		/// Each iteration updates the parameters in a fixed order, and every proposal is scored
		/// with the values already updated in that iteration. A proposal is accepted when a uniform
		/// draw is below min(1, exp(lgc)).
		/// </summary>
		public unsafe void do_mcmc()
		{
			
			dmf.Show();
			
			int imcmc;
			double x, lgc, u;
			
			for (imcmc = 0; imcmc < NSimu; imcmc++)
			{
				if (imcmc % 1000 == 0)
				{
					dmf.ShowMessage(" " + imcmc.ToString() + "/" + NSimu.ToString(), " ");
				}
				
				x = rnp2to191.UnsafeGlobalsModule.NormalRandom(rn, mean1[imcmc], GenMuSgm1);
				
				lgc = LogL(x, mean2[imcmc], sd1[imcmc], sd2[imcmc], rho[imcmc]) - LogL(mean1[imcmc], mean2[imcmc], sd1[imcmc], sd2[imcmc], rho[imcmc]);
				// Capping at 1 keeps exp from overflowing; lgc = -0.693 gives u = 0.5.
				if (lgc > 0)
				{
					u = 1;
				}
				else
				{
					u = Math.Exp(lgc);
				}
				
				if (rnp2to191.UnsafeGlobalsModule.UniformRandom(rn) < u)
				{
					mean1[imcmc + 1] = x;
					acpt_mean1 = acpt_mean1 + 1;
				}
				else
				{
					mean1[imcmc + 1] = mean1[imcmc];
				}
				
				x = rnp2to191.UnsafeGlobalsModule.NormalRandom(rn, mean2[imcmc], GenMuSgm2);
				lgc = LogL(mean1[imcmc + 1], x, sd1[imcmc], sd2[imcmc], rho[imcmc]) - LogL(mean1[imcmc + 1], mean2[imcmc], sd1[imcmc], sd2[imcmc], rho[imcmc]);
				if (lgc > 0)
				{
					u = 1;
				}
				else
				{
					u = Math.Exp(lgc);
				}
				if (rnp2to191.UnsafeGlobalsModule.UniformRandom(rn) < u)
				{
					mean2[imcmc + 1] = x;
					acpt_mean2 = acpt_mean2 + 1;
				}
				else
				{
					mean2[imcmc + 1] = mean2[imcmc];
				}
				
				x = rnp2to191.UnsafeGlobalsModule.NormalRandom(rn, sd1[imcmc], GenSDSgm1);
				// A nonpositive SD gets u = 0 without calling LogL, whose log would be undefined
				// there, so the test below fails for any nonnegative uniform draw.
				if (x <= 0)
				{
					u = 0;
				}
				else
				{
					lgc = LogL(mean1[imcmc + 1], mean2[imcmc + 1], x, sd2[imcmc], rho[imcmc]) - LogL(mean1[imcmc + 1], mean2[imcmc + 1], sd1[imcmc], sd2[imcmc], rho[imcmc]);
					if (lgc > 0)
					{
						u = 1;
					}
					else
					{
						u = Math.Exp(lgc);
					}
				}
				
				if (rnp2to191.UnsafeGlobalsModule.UniformRandom(rn) < u)
				{
					sd1[imcmc + 1] = x;
					acpt_sd1 = acpt_sd1 + 1;
				}
				else
				{
					sd1[imcmc + 1] = sd1[imcmc];
				}
				
				x = rnp2to191.UnsafeGlobalsModule.NormalRandom(rn, sd2[imcmc], GenSDSgm2);
				if (x <= 0)
				{
					u = 0;
				}
				else
				{
					lgc = LogL(mean1[imcmc + 1], mean2[imcmc + 1], sd1[imcmc + 1], x, rho[imcmc]) - LogL(mean1[imcmc + 1], mean2[imcmc + 1], sd1[imcmc + 1], sd2[imcmc], rho[imcmc]);
					if (lgc > 0)
					{
						u = 1;
					}
					else
					{
						u = Math.Exp(lgc);
					}
				}
				
				if (rnp2to191.UnsafeGlobalsModule.UniformRandom(rn) < u)
				{
					sd2[imcmc + 1] = x;
					acpt_sd2 = acpt_sd2 + 1;
				}
				else
				{
					sd2[imcmc + 1] = sd2[imcmc];
				}
				
				x = rnp2to191.UnsafeGlobalsModule.NormalRandom(rn, rho[imcmc], GenRhoSgm);
				// A correlation outside (-1, 1) would make det = 1 - rho^2 nonpositive, so it is
				// refused the same way.
				if ((x <= -1) || (x >= 1))
				{
					u = 0;
				}
				else
				{
					lgc = LogL(mean1[imcmc + 1], mean2[imcmc + 1], sd1[imcmc + 1], sd2[imcmc + 1], x) - LogL(mean1[imcmc + 1], mean2[imcmc + 1], sd1[imcmc + 1], sd2[imcmc + 1], rho[imcmc]);
					if (lgc > 0)
					{
						u = 1;
					}
					else
					{
						u = Math.Exp(lgc);
					}
				}
				if (rnp2to191.UnsafeGlobalsModule.UniformRandom(rn) < u)
				{
					rho[imcmc + 1] = x;
					acpt_rho = acpt_rho + 1;
				}
				else
				{
					rho[imcmc + 1] = rho[imcmc];
				}
			}
			dmf.Close();
		}

		/// <summary>
		/// The finally block disposes the progress form even if freeing memory throws; without
		/// disposing, only the unmanaged memory is freed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					Clear();
				}
				finally
				{
					dmf.Dispose();
				}
			}
			else
			{
				Clear();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
	}
}
