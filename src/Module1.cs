namespace NormalTwoVars
{
	/// <summary>
	/// The sorted posterior samples that the graph windows read, all of length N.
	/// </summary>
	internal static unsafe class Module1
	{
		public static double* rho;
		public static double* sgm1;
		public static double* mu1;
		public static double* mu2;
		public static int N;
	}
}
