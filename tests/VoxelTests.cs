/*
 * Checks the random voxel generators through the terrain manager, which records the last type and
 * volume written at each position. TheSimplestMode writes at once and is compared point by point
 * with its noise. TheSimplestDungeonMode runs over several frames on a RandomMode component. After
 * it finishes, its floor, ceiling, corners and entrance pit are checked, and whole snapshots are
 * compared across seeds. The static type and doorway helpers are called directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Cyrivan.Tests
{
	public class VoxelTests
	{
		private static readonly VoxelTerrainManager sVoxels = VoxelTerrainManager.GetInstance;

		[Fact]
		public void SimplestModeFillsWhereTheNoiseIsLow()
		{
			sVoxels.Clear();
			SimplexNoise noise = new SimplexNoise(7);
			// As the checks below read the arguments: threshold 0.3, box from (-4,0,0) to (5,9,9)
			// inclusive, type 3, noise scale 0.1 and volume 200.
			RandomMode.TheSimplestMode(noise, new System.Random(7), 0.3f, -4, 0, 0, 5, 9, 9, 3, 0.1f, 200);
			int inside = 0;
			for (int x = -4; x <= 5; x++)
			for (int y = 0; y <= 9; y++)
			for (int z = 0; z <= 9; z++)
			{
				byte type, volume;
				bool written = sVoxels.TryReadVoxel(x, y, z, out type, out volume);
				// A voxel is written exactly where the absolute noise at the scaled position is
				// below 0.3, and the count against VoxelCount shows nothing was written outside
				// the box.
				Assert.Equal(Mathf.Abs((float)noise.Noise(x * 0.1f, y * 0.1f, z * 0.1f)) < 0.3f, written);
				if (written)
				{
					Assert.Equal(3, type);
					Assert.Equal(200, volume);
					inside++;
				}
			}
			Assert.Equal(inside, sVoxels.VoxelCount);
			Assert.InRange(inside, 1, 999);
		}

		private static int Generate(int seed, float secondaryProbability)
		{
			sVoxels.Clear();
			RandomMode.TheSimplestDungeonMode(
				new List<SimplexNoise> { new SimplexNoise(seed), new SimplexNoise(seed + 1) },
				new List<System.Random> { new System.Random(seed), new System.Random(seed + 1) },
				0.4f, new IntVector3(0, 0, 0), new IntVector3(60, 30, 60), 5, new IntVector3(30, 5, 10),
				new List<VoxelTypeProb> { new VoxelTypeProb { type = 1 }, new VoxelTypeProb { type = 2, probability = secondaryProbability } },
				0.05f);
			Assert.True(RandomMode.isGenerating);
			int frames = 0;
			// Generation is spread over frames, isGenerating clears when it is done, and the loop
			// gives up after 100 frames.
			for (; RandomMode.isGenerating && frames < 100; frames++)
				EngineLoop.Frame(0.1f);
			return frames;
		}

		private static List<int> Snapshot()
		{
			List<int> voxels = new List<int>();
			for (int x = 0; x <= 60; x++)
			for (int y = 0; y <= 30; y++)
			for (int z = 0; z <= 60; z++)
			{
				byte type, volume;
				// Packs each position as type * 256 + volume, so type 2 with volume 255 gives 767,
				// and -1 marks a position never written.
				voxels.Add(sVoxels.TryReadVoxel(x, y, z, out type, out volume) ? type << 8 | volume : -1);
			}
			return voxels;
		}

		[Fact]
		public void DungeonIsGeneratedOverSeveralFrames()
		{
			GameObject dungeon = new GameObject("Dungeon");
			dungeon.AddComponent<RandomMode>();
			int frames = Generate(1, 0.5f);
			Assert.InRange(frames, 3, 99);
			List<int> first = Snapshot();
			Assert.Contains(-1, first);

			// The floor takes the secondary type where its area is, since its probability passes
			// 1/3; the ceiling keeps the main type. The far corners are closed from floor to top.
			SimplexNoise ground = new SimplexNoise(1);
			SimplexNoise secondary = new SimplexNoise(2);
			for (int x = 0; x <= 60; x++)
			for (int z = 0; z <= 60; z++)
			{
				byte type, volume;
				byte floorType = (byte)(RandomMode.GetRandomTypeLargeArea(secondary, x, z) || RandomMode.GetRandomTypeSmallArea(secondary, x, z) ? 2 : 1);
				for (int y = 0; y <= 3; y++)
				{
					Assert.True(sVoxels.TryReadVoxel(x, y, z, out type, out volume));
					Assert.Equal(floorType, type);
					Assert.Equal(255, volume);
				}
				if ((x - 30) * (x - 30) + (z - 30) * (z - 30) <= 19 * 19)
				{
					// Within radius 19 of (30,30), the ceiling's depth comes from CeilSurface on
					// the first noise, and it is filled down from y = 30 with the main type.
					int ceil = Mathf.CeilToInt(RandomMode.CeilSurface(ground, x, z, 2f, 1f / 11f, 5f, 1f / 64f, 4f, 0f));
					for (int y = 31 - ceil; y <= 30; y++)
					{
						Assert.True(sVoxels.TryReadVoxel(x, y, z, out type, out volume));
						Assert.Equal(1, type);
					}
				}
			}
			foreach (int corner in new[] { 0, 60 })
				for (int y = 0; y <= 30; y++)
					Assert.True(sVoxels.TryReadVoxel(corner, y, corner, out _, out _));

			// The pit at the entrance is never written.
			for (int x = 22; x <= 38; x++)
			for (int y = 5; y <= 13; y++)
			for (int z = 2; z <= 18; z++)
				if (Vector3.Distance(new Vector3(30, 5, 10), new Vector3(x, y, z)) <= 8f)
					Assert.False(sVoxels.TryReadVoxel(x, y, z, out _, out _));

			// Generate clears the manager first, so matching snapshots mean the same seed
			// reproduces every voxel.
			Generate(1, 0.5f);
			Assert.Equal(first, Snapshot());
			Generate(5, 0.5f);
			Assert.NotEqual(first, Snapshot());
			GameObject.Destroy(dungeon);
		}

		[Fact]
		public void DoorwayAndTypeRules()
		{
			IntVector3 end = new IntVector3(10, 5, 0);
			IntVector3 entrance = new IntVector3(0, 5, 0);
			Assert.Equal(0.5f, RandomMode.GetDoorWayFactor(5, 14, 0, end, entrance, 10f, 8f), 3);
			Assert.Equal(0f, RandomMode.GetDoorWayFactor(5, 6, 0, end, entrance, 10f, 8f));
			Assert.Equal(1f, RandomMode.GetDoorWayFactor(5, 5, 0, end, entrance, 10f, 8f));
			Assert.Equal(1f, RandomMode.GetDoorWayFactor(20, 6, 0, end, entrance, 10f, 8f));

			// An earlier secondary type wins over a later one.
			SimplexNoise noise = new SimplexNoise(3);
			List<SimplexNoise> noises = new List<SimplexNoise> { noise, noise, noise };
			List<VoxelTypeProb> types = new List<VoxelTypeProb>
			{
				new VoxelTypeProb { type = 1 },
				new VoxelTypeProb { type = 2, probability = 1f },
				new VoxelTypeProb { type = 3, probability = 1f },
			};
			// Each bool list has one entry per secondary type. Flags for both types give 2, only
			// the second small-area flag gives 3, and no flags give the main type 1.
			Assert.Equal(2, RandomMode.CheckLargeSmallType(noises, types, new List<bool> { true, true }, new List<bool> { false, false }, 4, 5, 6));
			Assert.Equal(3, RandomMode.CheckLargeSmallType(noises, types, new List<bool> { false, false }, new List<bool> { false, true }, 4, 5, 6));
			Assert.Equal(1, RandomMode.CheckLargeSmallType(noises, types, new List<bool> { false, false }, new List<bool> { false, false }, 4, 5, 6));

			VoxelTypeProb third = new VoxelTypeProb { type = 2, probability = 1f / 3f };
			VoxelTypeProb none = new VoxelTypeProb { type = 2, probability = 0f };
			// The check samples 29 points, x = 0, 7, …, 196: probability 1/3 gives type 2 at each
			// of them, and probability 0 gives the main type.
			for (int x = 0; x < 200; x += 7)
			{
				Assert.Equal(2, RandomMode.GetRandomTypeLarge(noise, 1, third, x, x / 2, 3));
				Assert.Equal(1, RandomMode.GetRandomTypeLarge(noise, 1, none, x, x / 2, 3));
			}
		}
	}
}
