// Stand-in for the App Store overlay plugin (storeManager): it only prints the product asked for.
using UnityEngine;

public static class storeManager
{
	public static void showStoreWithProduct(string productId) { Runner.Print("[store] app store page " + productId); }
}
