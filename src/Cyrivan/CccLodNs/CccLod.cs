namespace Cyrivan.CccLodNs
{
	/// <summary>
	/// The LOD biases that the graphics options set.
	/// </summary>
	public static class CccLod
	{
		public static float DistanceBias;
		public static int LevelBias;
	}
}
