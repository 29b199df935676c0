using System;
using System.Runtime.InteropServices;

namespace rnp2to191
{
	/// <summary>
	/// State of L'Ecuyer's combined multiple recursive generator MRG32k3a (period about 2^191).
	/// s[0..2] are the last three values of the first component (modulo m1), s[3..5] those of the
	/// second (modulo m2). Neither triple may be all zero.
	/// </summary>
	public unsafe struct RNP2to191
	{
		public fixed long s[6];
	}

	public static unsafe class UnsafeGlobalsModule
	{
		const long m1 = 4294967087L;	// 2^32 - 209
		const long m2 = 4294944443L;	// 2^32 - 22853
		const long a12 = 1403580L;
		const long a13 = -810728L;
		const long a21 = 527612L;
		const long a23 = -1370589L;

		// The sorted sigma2 sample that GraphSgm2 draws, and its length.
		public static double* sgm2;
		public static int n2;

		public static void* @new(int bytes)
		{
			return Marshal.AllocHGlobal(bytes).ToPointer();
		}

		public static void delete(void* p)
		{
			Marshal.FreeHGlobal((IntPtr)p);
		}

		// A value in (0, 1).
		public static double UniformRandom(RNP2to191* rn)
		{
			long* s = rn->s;
			long p1 = (a12 * s[1] + a13 * s[0]) % m1;
			if (p1 < 0)
				p1 += m1;
			s[0] = s[1];
			s[1] = s[2];
			s[2] = p1;
			long p2 = (a21 * s[5] + a23 * s[3]) % m2;
			if (p2 < 0)
				p2 += m2;
			s[3] = s[4];
			s[4] = s[5];
			s[5] = p2;
			// p1 - p2 taken modulo m1 lies in 0..m1-1; 0 is reported as m1, so the result is never
			// 0 or 1.
			long z = p1 > p2 ? p1 - p2 : p1 - p2 + m1;
			return z / (m1 + 1.0);
		}

		// A normal deviate by the polar method; the second deviate of each pair is not kept.
		public static double NormalRandom(RNP2to191* rn, double mean, double sd)
		{
			double v1, v2, r;
			do
			{
				v1 = 2.0 * UniformRandom(rn) - 1.0;
				v2 = 2.0 * UniformRandom(rn) - 1.0;
				r = v1 * v1 + v2 * v2;
			}
			while (r >= 1.0 || r == 0.0);
			return mean + sd * v1 * Math.Sqrt(-2.0 * Math.Log(r) / r);
		}

		// Gaussian kernel density estimate of the n samples in data at x, with bandwidth w.
		public static double KernelDensity(double x, double* data, int n, double w)
		{
			double sum = 0, z;
			for (int i = 0; i < n; i++)
			{
				z = (x - data[i]) / w;
				sum += Math.Exp(-0.5 * z * z);
			}
			return sum / (n * w * Math.Sqrt(2.0 * Math.PI));
		}
	}
}
