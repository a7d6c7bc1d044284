/*
 * Fills a box of voxels with noise-shaped material by calling
 * VoxelTerrainManager.GetInstance.WriteVoxel for each filled cell. The one-shot mode fills every
 * cell whose noise magnitude is below a threshold. The dungeon mode runs as a coroutine on the
 * shared Instance, sets isGenerating while it works and, column by column, lays a noise-shaped
 * floor and ceiling, carves caves, a doorway and an entrance hollow, and closes the walls near the
 * edges. Each solid voxel's type comes from typeList[0], swapped for later entries where their
 * noise marks a large or small patch.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomMode : MonoBehaviour
{
		
	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	public const float MineAreafrequency = 0.125f;
	/// <summary>
	/// Large patches are ten times wider than small ones, because their frequency is ten times
	/// lower.
	/// </summary>
	const float largeAreaFrequency = 0.0125f;
	const float smallAreaFrequency = 0.125f;
	
	
	//范围越大，濒界点值越小
	//floor: 边界之内
	const float largeAreaThreshold01 = 0.6f;
	/// <summary>
	/// Patch tests return true outside the open band (-0.3, 0.6), so a column counts as a large
	/// patch only at noise extremes.
	/// </summary>
	const float largeAreaThreshold02 = -0.3f;
	
	//small: 边界之内
	const float smallAreaThreshold01 = 0.8f;
	/// <summary>
	/// The small band (-0.6, 0.8) is wider, so small patches are rarer per column than large ones.
	/// </summary>
	const float smallAreaThreshold02 = -0.6f;
	
	//噪声频域
	const float largeGenFrequency = 0.025f;
	
	//噪声频域
	const float smallGenFrequency = 0.1f;
	
	/// <summary>
	/// Set in Awake; the static dungeon entry point starts its coroutine on this component, so an
	/// Awake must have run before any call.
	/// </summary>
	public static RandomMode Instance = null;

	//the following values used for md to check if generation complete

    public static bool isGenerating = false;
    
    /// <summary>
    /// Each Awake overwrites the static Instance, so the last component to wake is the one used.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    //噪声算法，产生无规则图样，在requre和PerlinWorld之间
	public static void TheSimplestMode(
		SimplexNoise nRand,
		System.Random sRand,
		float stuffValue,
		int minX, int minY, int minZ, int maxX, int maxY, int maxZ, 
		byte type, float frequency, byte volume
		)
	{
		// Bounds are inclusive on all three axes. Cells that fail the noise test are left as they
		// were, not cleared.
		for (int x = minX; x <= maxX; x++) {
			for (int y = minY; y <= maxY; y++) {
				for (int z = minZ; z <= maxZ; z++) {
					
					if (Mathf.Abs ((float)
					               nRand.Noise (x * frequency, y * frequency, z * frequency)
					               ) < stuffValue) {
						
						VoxelTerrainManager.GetInstance.WriteVoxel (
							x, y, z, type, volume);
					} 
				}
			}
		}
	}
		
	//迷宫生成算法 
	public static void TheSimplestDungeonMode(
		List<SimplexNoise> nRandList,
		List<System.Random> sRandList,
		float stuffValue,
		IntVector3 bottomPoint,
		IntVector3 TopPoint,
		int groundHeight,
		IntVector3 entrance,
		List<VoxelTypeProb> typeList,
		float frequency,
		byte volume = 255
		)
	{
		// Set before the coroutine starts and cleared only after its last column, so a poller sees
		// true for the whole run.
		isGenerating = true;
		Instance.StartCoroutine(
			Instance.TheSimplestDungeonModeGen(
			nRandList,
			sRandList,
			stuffValue,
			bottomPoint,
			TopPoint,
			groundHeight,
			entrance,
			typeList,
			frequency,
			volume));
	}
	
	/// <summary>
	/// typeList and nRandList must each hold at least one entry, because index 0 is read
	/// unconditionally. Entry i of typeList (i ≥ 1) is paired with noise i.
	/// </summary>
	IEnumerator TheSimplestDungeonModeGen(
		List<SimplexNoise> nRandList,
		List<System.Random> sRandList,
		float stuffValue,
		IntVector3 bottomPoint,
		IntVector3 TopPoint,
		int groundHeight,
		IntVector3 entrance,
		List<VoxelTypeProb> typeList,
		float frequency,
		byte volume = 255
		)
	{
		SimplexNoise nRand = nRandList[0];
		int typeCount = Mathf.Min(typeList.Count, nRandList.Count);
		List<bool> IsRandomTypeAreaLarge = new List<bool>();
		List<bool> IsRandomTypeAreaSmall = new List<bool>();
		// Holds one flag pair per extra type; with typeCount of 0 or 1 the lists stay empty and
		// every voxel gets typeList[0].
		for(int i = 0; i < typeCount - 1; i++) {
			IsRandomTypeAreaLarge.Add(false);
			IsRandomTypeAreaSmall.Add(false);
		}

		//world.
		float groundSurfaceOffsetMax0 = 1.5f;
		float groundSurfaceFrequency0 = 1f / 13f;
		float groundSurfaceOffsetMax1 = 3f; //unit: block
		float groundSurfaceFrequency1 = 1f / 95f;
		float groundSurfaceOffsetMax2 = 6f; //unit: block
		float groundSurfaceFrequency2 = 1f / 169f;
		int groundDeff = 0; //unit: block
					
		// Midpoints use integer division; the center's y is the nominal ground level, not the box
		// middle.
		IntVector3 centerPoint = new IntVector3(
			(bottomPoint.x + TopPoint.x) / 2,
			bottomPoint.y + groundHeight,
			(bottomPoint.z + TopPoint.z) / 2);
		
		IntVector2 centerXZ = new IntVector2(centerPoint.x, centerPoint.z);
		
		//world ceil
		float ceilThickness0 = 2f;
		float ceilFrequency0 = 1f / 11f;
		float ceilThickness1 = 5f;
		float ceilFrequency1 = 1f / 64f;
		float ceilThickness2 = 4f; //unit: block
		float ceilCloseStart = 0.7f;
		
		// Shortest horizontal side minus 4; half of it is the radius used to normalise distances
		// for ceiling and wall closing.
		float minLength = Mathf.Min(TopPoint.x - bottomPoint.x, TopPoint.z - bottomPoint.z) - 4;
		float wallCloseStart = 0.7f;
		float wallSurfaceThreshold = 0.02f;
		
		IntVector2 entranceXZ = new IntVector2(entrance.x, entrance.z);
		//doorway end to entrance from ground
		float doorwayLargeRadius = 10f;
		float doorwaySmallRadius = 8f;
		int localDoorwayLargeRadius = VoxelTerrainUtils.WorldValue2FloorLocal(doorwayLargeRadius);
		// The doorway runs along a segment from the entrance to the midpoint between the entrance
		// and the center, at the entrance's height.
		IntVector3 doorwayEnd = new IntVector3(
			(centerPoint.x + entrance.x) / 2, entrance.y,
			(centerPoint.z + entrance.z) / 2);
		
		float entranceRadius = doorwaySmallRadius;
		int localEnranceRadius = VoxelTerrainUtils.WorldValue2FloorLocal(entranceRadius);
		
		float entranceLadderLargeRadius = doorwayLargeRadius + 2;
		int localEntranceLadderLargeRadius = VoxelTerrainUtils.WorldValue2FloorLocal(entranceLadderLargeRadius);
		float entranceLadderSmallRadius = entranceLadderLargeRadius / 2f;
		int localEntranceLadderSmallRadius = VoxelTerrainUtils.WorldValue2FloorLocal(entranceLadderSmallRadius);
		byte curVolume = volume;
		
		// Columns are processed in x-then-z order; the y loop inside writes a whole column at a
		// time.
		for(int gx = bottomPoint.x; gx <= TopPoint.x; gx++) {
		for(int gz = bottomPoint.z; gz <= TopPoint.z; gz++) {
			IntVector2 pointXZ = new IntVector2(gx, gz);
			
			for(int i = 0; i < typeCount - 1; i++) {
				IsRandomTypeAreaLarge[i] = GetRandomTypeLargeArea(nRandList[i + 1], gx, gz);
				if(!IsRandomTypeAreaLarge[i]) {
					// When the large test passes, the small flag keeps its stale value, which is
					// harmless because CheckLargeSmallType checks the large flag first.
					IsRandomTypeAreaSmall[i] = GetRandomTypeSmallArea(nRandList[i + 1], gx, gz);
				}
			}
						
			float groundFactor = GroundSurface(nRand, gx, gz, groundSurfaceOffsetMax0, groundSurfaceFrequency0,
										groundSurfaceOffsetMax1, groundSurfaceFrequency1,
										groundSurfaceOffsetMax2, groundSurfaceFrequency2);
				
			float entFactor = entranceXZ.Distance(pointXZ);
			// Near the entrance the ground height is overridden: it is 0 inside the small radius
			// and ramps linearly to 1 at the large radius, flattening the approach.
			if(entFactor < localEntranceLadderLargeRadius) {
				if(entFactor < localEntranceLadderSmallRadius) {
					groundFactor = 0;
				} else {
					groundFactor = (entFactor - localEntranceLadderSmallRadius)
									/ (localEntranceLadderLargeRadius - localEntranceLadderSmallRadius);
				}
			}
			
			// Integer and fractional parts are split: groundFactor 2.3 gives surface +3 and a
			// surface-row volume of 255 * 0.3 = 76 (byte cast truncates 76.5).
			int gurfaceAdd = Mathf.CeilToInt(groundFactor);
			float groundSurfaceOffset = groundFactor - Mathf.FloorToInt(groundFactor);
			int groundSurface = bottomPoint.y + groundHeight + gurfaceAdd - groundDeff - 2;
			int groundHillHighest = groundSurface + 1;
			byte groundSurfaceVolume = (byte)(volume * groundSurfaceOffset);
			
			// The distance from the center, as a fraction of minLength/2, ramps from 0 at 0.7
			// upward. At a 100 block minLength, a distance of 40 gives 0.8, then (0.8 - 0.7) / 0.3
			// = 0.33. The ramp isn't clamped, so corners exceed 1.
			float closeFactor = pointXZ.Distance (centerXZ) / (minLength / 2f);
			if (closeFactor > ceilCloseStart) {
				closeFactor = (closeFactor - ceilCloseStart) / (1 - ceilCloseStart);
			} else {
				closeFactor = 0;
			}
			float ceilFactor = CeilSurface(nRand, gx, gz, ceilThickness0, ceilFrequency0,
											ceilThickness1, ceilFrequency1,
											ceilThickness2, closeFactor);
			int ceilSurface = Mathf.CeilToInt(ceilFactor);
			int ceilHillHighest = TopPoint.y - ceilSurface + 1;
			int ceilWallLowest = ceilHillHighest - 1;
			
			for(int gy = bottomPoint.y; gy <= TopPoint.y; gy++) {

				byte type = typeList[0].type;
				// The voxel is skipped and nothing is written when both entrance tests pass,
				// leaving the entrance hollow untouched.
				if(MathUtils.CheckInsideBox(entrance.x,
					entrance.y + localEnranceRadius / 2, 
					entrance.z,localEnranceRadius,
					localEnranceRadius / 2, 
					localEnranceRadius, gx, gy, gz) && 
					MathUtils.CheckInsideSphere(entrance, localEnranceRadius,
						new Vector3(gx, gy, gz))) {
					
					continue;
				}
			
				//ground part
				if(gy <= groundSurface || gy >= ceilHillHighest) {
					if(gy <= groundSurface) {
						type = CheckLargeSmallType(nRandList, typeList, IsRandomTypeAreaLarge, IsRandomTypeAreaSmall, gx, gy, gz);
					}
					VoxelTerrainManager.GetInstance.WriteVoxel (gx, gy, gz, type, volume);
				} else {
					// Walls close in 3D: beyond 0.7 of the normalised distance, the fill threshold
					// is raised linearly toward 1. With stuffValue 0.4 at 0.85, it becomes 0.4 +
					// 0.6 * 0.15 / 0.3 = 0.7.
					float distYXZ = Vector3.Distance (centerPoint, new Vector3(gx, gy, gz)) / (minLength / 2f);
					float curStuffValue = stuffValue;
					if(distYXZ > wallCloseStart) {
						curStuffValue += (1 - curStuffValue) * (distYXZ - wallCloseStart) / (1 - wallCloseStart);
					}
					// At threshold 1 or more the cell is solid unless the doorway factor lowers
					// the threshold, in which case noise decides again.
					if(curStuffValue >= 1) {
						
						curVolume = volume;
						float doorwayFactorInv = GetDoorWayFactor(gx, gy, gz, doorwayEnd, entrance, 
							localDoorwayLargeRadius, doorwaySmallRadius);
						if(doorwayFactorInv < 1) {
							curStuffValue *= doorwayFactorInv;
							if(curStuffValue >= 1) {
								curVolume = volume;
							} else {
								float v = Mathf.Abs ((float)
					           			nRand.Noise (gx * frequency, gy * frequency, gz * frequency));
								if(v >= curStuffValue) {
									curVolume = 0;
								} else {
									float adjust = 1f;
									// Within 0.02 of the threshold, volume is scaled down to
									// smooth the cave surface. With threshold 0.5 and noise 0.49,
									// adjust is 0.5 and volume 255 becomes 127.
									if(curStuffValue - v < wallSurfaceThreshold) {
										adjust = (curStuffValue - v) / wallSurfaceThreshold;
									}
									curVolume = (byte)(volume * adjust);
								}
							}
						}
						
					} else {
						float v = Mathf.Abs ((float)
				           			nRand.Noise (gx * frequency, gy * frequency, gz * frequency));
						if(v < curStuffValue) {
							float doorwayFactorInv = GetDoorWayFactor(gx, gy, gz, doorwayEnd, entrance, 
									localDoorwayLargeRadius, doorwaySmallRadius);
							curStuffValue *= doorwayFactorInv;
							if(curStuffValue >= 1) {
								
								curVolume = volume;
							} else if(v >= curStuffValue) {
								curVolume = 0;
							} else {
								float adjust = 1f;
								if(curStuffValue - v < wallSurfaceThreshold) {
									adjust = (curStuffValue - v) / wallSurfaceThreshold;
								}
								curVolume = (byte)(volume * adjust);
							}
						} else {
							curVolume = 0;
						}
					}
					
					type = CheckLargeSmallType(nRandList, typeList, IsRandomTypeAreaLarge, IsRandomTypeAreaSmall, gx, gy, gz);
						
					// The rows just above the ground and just below the ceiling are always
					// written, at the larger of carved volume and the ground's fractional volume,
					// so the surfaces keep sub-block height.
					if(gy == groundHillHighest || gy == ceilWallLowest) {
						VoxelTerrainManager.GetInstance.WriteVoxel (gx, gy, gz, type, (byte)Mathf.Max (curVolume, groundSurfaceVolume));
					} else if(curVolume > 0) {
						VoxelTerrainManager.GetInstance.WriteVoxel (gx, gy, gz, type, curVolume);
					}
				}
			}

		}
			// Yields one frame after each x column divisible by 20, spreading the work over
			// frames.
			if (gx % 20 == 0) {
				
				yield return  null;
			}
		}
		
		isGenerating = false;
	}

	public static float GroundSurface(SimplexNoise nRand, int x, int z, float max0, float f0, float max1, float f1, float max2, float f2) {
		// Precedence makes this (max0 * noise * 0.5) + 0.5, not max0 scaled into a shifted range.
		float factor0 = max0 * (float)nRand.Noise (x * f0, z * f0) * 0.5f + 0.5f;
		
		float factor1a = (float)nRand.Noise (x * f1, z * f1);
		float factor1 = max1 * factor1a;
		
		float factor2a = (float)nRand.Noise (x * f2, z * f2) * 0.5f + 0.5f;
		float factor2 = max2 * factor2a * factor2a;
		
		// The squared third layer and the signed second layer are summed before the absolute
		// value, so they can cancel each other.
		return Mathf.Abs (factor2 + factor1) + factor0;
	}
	
	public static float CeilSurface(SimplexNoise nRand, int x, int z, float max0, float f0, float max1, float f1, float max2, float edgeValue)
	{
		
		float factor0 = max0 * (float)nRand.Noise (x * f0, z * f0) * 0.5f + 0.5f;
		float factor1a = (float)nRand.Noise (x * f1, z * f1) * 0.5f + 0.5f;
		float factor1 = max1 * factor1a * factor1a * factor1a;
		// The edge term thickens the ceiling by up to max2 blocks as closeFactor grows, or more in
		// corners where it exceeds 1.
		float factor2 = max2 * edgeValue;
		
		return factor0 + factor1 + factor2;
	}
	
	/// <summary>
	/// Returns 1 at or below the entrance height. Above it, the distance to the doorway segment
	/// combines horizontal offset and height; it gives 0 inside smallRadius and rises to 1 at
	/// largeRadius. With 10 and 8, a distance of 9 gives 0.5.
	/// </summary>
	public static float GetDoorWayFactor(int x, int y, int z, 
		IntVector3 end, IntVector3 entrance, float largeRadius, float smallRadius)
	{
		float factorInv = 1f;
		if(y > entrance.y) {
			
			float dist = MathUtils.PointToSegDist(x, z, 
				end.x, end.z, entrance.x, entrance.z);
			
			float yy = y - entrance.y;
			yy *= yy;
			float distD = Mathf.Sqrt(dist * dist + yy);
			
			if(distD < smallRadius) {
				factorInv = 0;
			} else if(distD < largeRadius) {
				factorInv = 1f - (largeRadius - distD) / (largeRadius - smallRadius);
			}
		}
		return factorInv;
	}
	
	public static bool GetRandomTypeLargeArea(SimplexNoise nRand, int x, int z) {
		float ftemp = (float)
			            nRand.Noise (largeAreaFrequency * x, largeAreaFrequency * z);
		if(ftemp > largeAreaThreshold02 && ftemp < largeAreaThreshold01) {
			return false;
			
		} else {
			return true;
		}
	}
	
	public static bool GetRandomTypeSmallArea(SimplexNoise nRand, int x, int z) {
		float ftemp = (float)
			            nRand.Noise (smallAreaFrequency * x, smallAreaFrequency * z);
		if(ftemp > smallAreaThreshold02 && ftemp < smallAreaThreshold01) {
			return false;
			
		} else {
			return true;
		}
	}
	
	/// <summary>
	/// Half-width of the band that keeps the main type. Probability 0.1 gives 0.7, and 1/3 or more
	/// gives 0, an empty band, so the alternative type always wins.
	/// </summary>
	private static float GetGenaram(float probability) {
		//large <- probability, genarm -> small
		return 1f - Mathf.Min ( probability * 3f, 1f);
	}
	
	/// <summary>
	/// Noise inside (-genaram, genaram) keeps mainType; outside, the entry's type is returned.
	/// </summary>
	public static byte GetRandomTypeLarge(SimplexNoise nRand, byte mainType, VoxelTypeProb type, int x, int y, int z) {
		float ftemp = (float)
			            nRand.Noise (largeGenFrequency * x, largeGenFrequency * y, largeGenFrequency * z);
		float genaram = GetGenaram(type.probability);
		if(ftemp > -genaram && ftemp < genaram) {
			return mainType;
		} else {
			return type.type;
		}
	}
	
	public static byte GetRandomTypeSmall(SimplexNoise nRand, byte mainType, VoxelTypeProb type, int x, int y, int z) {
		float ftemp = (float)
			            nRand.Noise (smallGenFrequency * x, smallGenFrequency * y, smallGenFrequency * z);
		float genaram = GetGenaram(type.probability);
		if(ftemp > -genaram && ftemp < genaram) {
			return mainType;
		} else {
			return type.type;
		}
	}
	
	/// <summary>
	/// Entries are tried in list order, and the first one that changes the type from typeList[0]
	/// wins. Later entries only get a turn where earlier ones left the base type.
	/// </summary>
	public static byte CheckLargeSmallType(List<SimplexNoise> nRandList, List<VoxelTypeProb> typeList, 
			List<bool> isRandomTypeLargeArea, List<bool> isRandomTypeSmallArea, int x, int y, int z) {
		
		byte type = typeList[0].type;
		for (int i = 0; i < isRandomTypeLargeArea.Count; i++) {
			if (isRandomTypeLargeArea [i]) {
				
				type = GetRandomTypeLarge (nRandList [i + 1], type, typeList [i + 1], x, y, z);
			} else if (isRandomTypeSmallArea [i]) {
				
				type = GetRandomTypeSmall (nRandList [i + 1], type, typeList [i + 1], x, y, z);
			}
			
			if (type != typeList [0].type) {
				
				return type;
			}
		}
		return type;
		
	}

	/// <summary>
	/// Same first-change-wins order as CheckLargeSmallType, but large-patch flags are ignored.
	/// </summary>
	public static byte CheckSmallType(List<SimplexNoise> nRandList, List<VoxelTypeProb> typeList, 
			List<bool> isRandomTypeLargeArea, List<bool> isRandomTypeSmallArea, int x, int y, int z) {
		
		byte type = typeList[0].type;
		for (int i = 0; i < isRandomTypeLargeArea.Count; i++) {
			if(isRandomTypeSmallArea[i]) {
				type = GetRandomTypeSmall(
					nRandList[i + 1], type, typeList[i + 1], x, y ,z);
					
			} 
			if(type != typeList[0].type) {
				return type;
			}
		}
		return type;
	}
}

/// <summary>
/// In this file y holds the world z coordinate for horizontal positions.
/// </summary>
public struct IntVector2 {
	public int x;
	public int y;
	
	public static readonly IntVector2 Zero = new IntVector2(0, 0);
	
	public IntVector2(int x_, int y_) {
		x = x_;
		y = y_;
	}
	
	/// <summary>
	/// Euclidean distance in float; (0,0) to (3,4) gives 5.
	/// </summary>
	public float Distance(IntVector2 other) {
		float dx = x - other.x;
		float dy = y - other.y;
		return Mathf.Sqrt(dx * dx + dy * dy);
	}
}

public struct IntVector3 {
	public int x;
	public int y;
	public int z;
	
	public IntVector3(int x_, int y_, int z_) {
		x = x_;
		y = y_;
		z = z_;
	}
	
	/// <summary>
	/// Lets grid points be passed directly to Vector3 APIs such as Vector3.Distance.
	/// </summary>
	public static implicit operator Vector3(IntVector3 point) {
		return new Vector3(point.x, point.y, point.z);
	}
}
