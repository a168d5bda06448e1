/*
 * Lazily created singleton holding typed loaders, each set in the private constructor to call
 * ResValue.Get with the matching type. The delegates are public fields, so callers can replace
 * them.
 */
namespace GALTARIO.Common.Service
{
	public class TLoader
	{
		private static TLoader _instance;
		public static TLoader instance
		{
			get
			{
				if (TLoader._instance == null)
				{
					TLoader._instance = new TLoader();
				}
				
				return TLoader._instance;
			}
		}
		
		
		private TLoader()
		{
			LoadInt = (ResKey key) => { return ResValue.Get<int>(key); };
			LoadFloat = (ResKey key) => { return ResValue.Get<float>(key); };
			LoadString = (ResKey key) => { return ResValue.Get<string>(key); };
		}
		
		public LoadInt LoadInt;
		private static LoadInt sx;
		
		public LoadFloat LoadFloat;
		private static LoadFloat sy;
		
		public LoadString LoadString;
		private static LoadString sz;
	}
}
