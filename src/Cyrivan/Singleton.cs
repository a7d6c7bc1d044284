namespace Cyrivan
{
	public interface ISingleton
	{
		void Init();
	}

	public interface IUpdatabele
	{
		void Update();
	}

	public interface IDestroyable
	{
		void Destroy();
	}

	/// <summary>
	/// Made on first read. An ISingleton is stored before its Init runs, so Init may read Instance.
	/// Setting Instance to null lets the next read make a new one.
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		private static T mInstance;

		public static T Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new T();
					ISingleton singleton = mInstance as ISingleton;
					if (singleton != null)
						singleton.Init();
				}
				return mInstance;
			}
			protected set
			{
				mInstance = value;
			}
		}

		public static T Self
		{
			get { return Instance; }
		}
	}
}
