namespace NormalTwoVars
{
	/// <summary>
	/// The sorted posterior samples that the graph windows read, all of length N.
	/// </summary>
	internal static unsafe class Module1
	{
		public static double* data;	// rho
		public static double* data1;	// sigma1
		public static double* mu1;
		public static double* mu2;
		public static int N;
	}
}
