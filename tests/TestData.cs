using System;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NormalTwoVars.Tests
{
    static unsafe class TestData
    {
        // n pairs from a bivariate normal, by the Box-Muller method.
        public static double[][] Pairs(int n, double m1, double m2, double s1, double s2, double r, int seed)
        {
            var rnd = new Random(seed);
            var d = new double[n][];
            for (int i = 0; i < n; i++)
            {
                double a = Math.Sqrt(-2 * Math.Log(1 - rnd.NextDouble())), t = 2 * Math.PI * rnd.NextDouble();
                double z1 = a * Math.Cos(t), z2 = a * Math.Sin(t);
                d[i] = new[] { m1 + s1 * z1, m2 + s2 * (r * z1 + Math.Sqrt(1 - r * r) * z2) };
            }
            return d;
        }

        // The layout MCMC takes: X[0] the x1 values, X[1] the x2 values.
        public static double** Columns(double[][] d)
        {
            var X = (double**)Marshal.AllocHGlobal(2 * sizeof(double*));
            for (int c = 0; c < 2; c++)
                X[c] = Copy(d.Select(p => p[c]).ToArray());
            return X;
        }

        public static double* Copy(double[] a)
        {
            var p = (double*)Marshal.AllocHGlobal(a.Length * sizeof(double));
            Marshal.Copy(a, 0, (IntPtr)p, a.Length);
            return p;
        }

        // The number after the first line of text that starts with label.
        public static double Value(string text, string label)
        {
            string line = text.Split('\n').First(l => l.StartsWith(label));
            return double.Parse(line.Substring(label.Length).Trim());
        }
    }
}
