namespace NormalTwoVars
{
	/// <summary>
	/// The sorted posterior samples that the graph windows read, all of length N, and the helpers
	/// they call.
	/// </summary>
	internal static unsafe class Module1
	{
		public static double* data;	// rho
		public static double* data1;	// sigma1
		public static double* mu1;
		public static double* mu2;
		public static int N;

		public static double cd(double x, double* data, int N, double w) => rnp2to191.UnsafeGlobalsModule.KernelDensity(x, data, N, w);

		public static void* @new(int bytes) => rnp2to191.UnsafeGlobalsModule.@new(bytes);

		public static void delete(void* p) => rnp2to191.UnsafeGlobalsModule.delete(p);
	}
}
