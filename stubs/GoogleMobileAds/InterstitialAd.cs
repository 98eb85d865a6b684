// Stand-in for the Google Mobile Ads (AdMob) interstitial: an ad loads at once (AdLoaded) and closes when shown (AdClosed).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api {
	public class InterstitialAd {
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdClosed;

		public string unitId;
		bool loaded;

		public InterstitialAd(string unitId) {
			this.unitId = unitId;
		}

		/// <summary>
		/// LoadAd succeeds at once and raises AdLoaded before it returns, so AdFailedToLoad is
		/// never raised; in AdMob, loading is asynchronous and can fail.
		/// </summary>
		public void LoadAd(AdRequest request) {
			loaded = true;
			if (AdLoaded != null) {
				AdLoaded(this, EventArgs.Empty);
			}
		}

		public bool IsLoaded() { return loaded; }

		public void Show() {
			loaded = false;
			if (AdClosed != null) {
				AdClosed(this, EventArgs.Empty);
			}
		}

		public void Destroy() { loaded = false; }
	}

	public class AdRequest {
		public bool childDirected;
		public Dictionary<string, string> extras = new Dictionary<string, string>();

		public class Builder {
			AdRequest request = new AdRequest();

			public Builder TagForChildDirectedTreatment(bool tag) {
				request.childDirected = tag;
				return this;
			}

			public Builder AddExtra(string key, string value) {
				request.extras[key] = value;
				return this;
			}

			public AdRequest Build() { return request; }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}
}
