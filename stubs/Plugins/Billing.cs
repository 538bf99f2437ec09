// Stand-in for the app store's billing: every purchase answers unpaid; only a test's own call can make it answer paid.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

public static class Billing {
	internal static bool answerPaidInTests;

	public static void Purchase(string productId, Action<bool> onResult) {
		onResult(answerPaidInTests);
	}
}
