using UnityEngine;

/// <summary>
/// A secondary voxel type and how much of the region it should take.
/// </summary>
public class VoxelTypeProb
{
	public byte type;
	public float probability;
}

public static class VoxelTerrainUtils
{
	/// <summary>
	/// The world length in whole voxels, a voxel being one unit long.
	/// </summary>
	public static int WorldValue2FloorLocal(float worldValue)
	{
		return Mathf.FloorToInt(worldValue);
	}
}
