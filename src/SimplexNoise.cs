using System;

/// <summary>
/// 2D and 3D simplex noise over a permutation table shuffled from the seed. Values lie within
/// [-1, 1], are the same for the same seed and point, and change smoothly between near points.
/// </summary>
public class SimplexNoise
{
	private static readonly int[,] sGradients =
	{
		{ 1, 1, 0 }, { -1, 1, 0 }, { 1, -1, 0 }, { -1, -1, 0 },
		{ 1, 0, 1 }, { -1, 0, 1 }, { 1, 0, -1 }, { -1, 0, -1 },
		{ 0, 1, 1 }, { 0, -1, 1 }, { 0, 1, -1 }, { 0, -1, -1 },
	};

	private static readonly double F2 = 0.5 * (Math.Sqrt(3.0) - 1.0);
	private static readonly double G2 = (3.0 - Math.Sqrt(3.0)) / 6.0;
	private const double F3 = 1.0 / 3.0;
	private const double G3 = 1.0 / 6.0;

	private readonly int[] mPerm = new int[512];

	public SimplexNoise(int seed)
	{
		int[] table = new int[256];
		for (int i = 0; i < 256; i++)
			table[i] = i;
		Random random = new Random(seed);
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int swap = table[i];
			table[i] = table[j];
			table[j] = swap;
		}
		for (int i = 0; i < 512; i++)
			mPerm[i] = table[i & 255];
	}

	public double Noise(double x, double y)
	{
		// Skew into the grid of triangles to find the first corner, then pick the middle one.
		double s = (x + y) * F2;
		int i = (int)Math.Floor(x + s);
		int j = (int)Math.Floor(y + s);
		double t = (i + j) * G2;
		double x0 = x - (i - t);
		double y0 = y - (j - t);
		int i1 = x0 > y0 ? 1 : 0;
		int j1 = 1 - i1;
		int ii = i & 255;
		int jj = j & 255;
		double n = Corner(mPerm[ii + mPerm[jj]], x0, y0, 0, 0.5)
			+ Corner(mPerm[ii + i1 + mPerm[jj + j1]], x0 - i1 + G2, y0 - j1 + G2, 0, 0.5)
			+ Corner(mPerm[ii + 1 + mPerm[jj + 1]], x0 - 1 + 2 * G2, y0 - 1 + 2 * G2, 0, 0.5);
		return Clamp(70.0 * n);
	}

	public double Noise(double x, double y, double z)
	{
		// Skew into the grid of tetrahedra, then order the offsets to find the middle two corners.
		double s = (x + y + z) * F3;
		int i = (int)Math.Floor(x + s);
		int j = (int)Math.Floor(y + s);
		int k = (int)Math.Floor(z + s);
		double t = (i + j + k) * G3;
		double x0 = x - (i - t);
		double y0 = y - (j - t);
		double z0 = z - (k - t);
		int i1 = (x0 >= y0 && x0 >= z0) ? 1 : 0;
		int j1 = (i1 == 0 && y0 >= z0) ? 1 : 0;
		int k1 = 1 - i1 - j1;
		int i2 = (x0 >= y0 || x0 >= z0) ? 1 : 0;
		int j2 = (y0 > x0 || y0 >= z0) ? 1 : 0;
		int k2 = (z0 > x0 || z0 > y0) ? 1 : 0;
		int ii = i & 255;
		int jj = j & 255;
		int kk = k & 255;
		double n = Corner(mPerm[ii + mPerm[jj + mPerm[kk]]], x0, y0, z0, 0.6)
			+ Corner(mPerm[ii + i1 + mPerm[jj + j1 + mPerm[kk + k1]]], x0 - i1 + G3, y0 - j1 + G3, z0 - k1 + G3, 0.6)
			+ Corner(mPerm[ii + i2 + mPerm[jj + j2 + mPerm[kk + k2]]], x0 - i2 + 2 * G3, y0 - j2 + 2 * G3, z0 - k2 + 2 * G3, 0.6)
			+ Corner(mPerm[ii + 1 + mPerm[jj + 1 + mPerm[kk + 1]]], x0 - 1 + 3 * G3, y0 - 1 + 3 * G3, z0 - 1 + 3 * G3, 0.6);
		return Clamp(32.0 * n);
	}

	/// <summary>
	/// One corner's part: its gradient dotted with the offset, faded out at the given squared radius.
	/// </summary>
	private static double Corner(int hash, double x, double y, double z, double radius)
	{
		double t = radius - x * x - y * y - z * z;
		if (t < 0)
			return 0;
		int g = hash % 12;
		t *= t;
		return t * t * (sGradients[g, 0] * x + sGradients[g, 1] * y + sGradients[g, 2] * z);
	}

	private static double Clamp(double value)
	{
		return Math.Max(-1.0, Math.Min(1.0, value));
	}
}
