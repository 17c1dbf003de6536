// Stand-in for the obfuscated CsbMSX.asdfewq plugin: keeps the counts it is given, nothing decoded.
global using CsbMSX; // UIBuyItem and UIStorePanel name asdfewq without `using CsbMSX;`.
namespace CsbMSX
{
	public class asdfewq
	{
		public static asdfewq mInstance;

		public int WantToPurchaseCount;
		public int Total;

		public static void qqsdfwerfdss()
		{
			if (mInstance == null)
			{
				mInstance = new asdfewq();
			}
		}

		public void AddWantToPurchaseCount()
		{
			WantToPurchaseCount++;
		}

		public void qqfsadwqqerrf(int n)
		{
			Total += n;
		}
	}
}
