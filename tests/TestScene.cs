using System.Reflection;
using Cyrivan;
using Xunit;

// The engine stand-in's state is static, as Unity's is, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyrivan.Tests
{
	/// <summary>
	/// Drops a singleton, so the next read makes a new one as on a new start.
	/// </summary>
	public class SingletonReset<T> : Singleton<T> where T : class, new()
	{
		public static void Clear()
		{
			Instance = null;
		}
	}

	public static class TestScene
	{
		// As a scene load does for a [SerializeField] field.
		public static void Serialize(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}
	}
}
