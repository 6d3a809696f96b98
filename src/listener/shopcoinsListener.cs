using UnityEngine;

namespace listener {
	/// <summary>
	/// Implementers are notified after a coin purchase succeeds; failures are not reported here.
	/// </summary>
	public interface  shopcoinsListener {

		/// <summary>
		/// Called the shop successpurcahced.
		/// </summary>
		void onSuccessPurchase ();
	}
}
