// Stand-in for the Chartboost ad plug-in: an interstitial stays up until the player closes it.
namespace Chartboost {

	public class CBUIManager {
		public static void ShowIntertial () {
			CBBinding.impressionVisible = true;
		}
	}

	public class CBBinding {
		// The example clears it when the player closes the interstitial.
		public static bool impressionVisible;

		public static bool isImpressionVisible () {
			return impressionVisible;
		}
	}
}
