// Stand-in for the voxel terrain engine, which stores, meshes and renders the voxels. This one only
// keeps the last write at each position, so that the host can read back what was written.
using System.Collections.Generic;

public class VoxelTerrainManager
{
	private static readonly VoxelTerrainManager sInstance = new VoxelTerrainManager();

	private readonly Dictionary<(int, int, int), (byte, byte)> mVoxels = new Dictionary<(int, int, int), (byte, byte)>();

	public static VoxelTerrainManager GetInstance
	{
		get { return sInstance; }
	}

	public int VoxelCount
	{
		get { return mVoxels.Count; }
	}

	public void WriteVoxel(int x, int y, int z, byte type, byte volume)
	{
		mVoxels[(x, y, z)] = (type, volume);
	}

	public bool TryReadVoxel(int x, int y, int z, out byte type, out byte volume)
	{
		(byte, byte) voxel;
		bool found = mVoxels.TryGetValue((x, y, z), out voxel);
		(type, volume) = voxel;
		return found;
	}

	public void Clear()
	{
		mVoxels.Clear();
	}
}
