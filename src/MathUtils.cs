using UnityEngine;

public static class MathUtils
{
	/// <summary>
	/// True when the point lies within the half-extents of the box's centre.
	/// </summary>
	public static bool CheckInsideBox(float cx, float cy, float cz, float hx, float hy, float hz, float x, float y, float z)
	{
		return Mathf.Abs(x - cx) <= hx && Mathf.Abs(y - cy) <= hy && Mathf.Abs(z - cz) <= hz;
	}

	public static bool CheckInsideSphere(IntVector3 centre, float radius, Vector3 point)
	{
		return Vector3.Distance(centre, point) <= radius;
	}

	/// <summary>
	/// Distance from the point to the segment, or to the nearer end past either end.
	/// </summary>
	public static float PointToSegDist(float x, float y, float x1, float y1, float x2, float y2)
	{
		float dx = x2 - x1;
		float dy = y2 - y1;
		float lengthSquared = dx * dx + dy * dy;
		float t = lengthSquared > 0 ? Mathf.Clamp01(((x - x1) * dx + (y - y1) * dy) / lengthSquared) : 0f;
		float px = x - (x1 + t * dx);
		float py = y - (y1 + t * dy);
		return Mathf.Sqrt(px * px + py * py);
	}
}
