// Stand-in for the GreedyGame SDK: the agent and its listener, serving the ad units it was given offline.
using System.Collections.Generic;
using UnityEngine;

namespace GreedyGame.Runtime {
	public interface IAgentListener {
		void onAvailable();
		void onUnavailable();
		void onFound();
		void onProgress(int progress);
		void onPermissionsUnavailable(string[] permissions);
		void onActionPerformed(string float_unit, string action);
	}

	/// <summary>
	/// No network: the campaign is the unit id => texture map given to it. init reports available
	/// when the campaign has units, unavailable otherwise; a unit not in the campaign answers with no texture.
	/// </summary>
	public class GreedyGameAgent {
		public delegate void AdunitListener(string unit_id, Texture2D texture);

		public readonly Dictionary<string, Texture2D> campaign = new Dictionary<string, Texture2D>();

		public void init(IAgentListener listener) {
			if (campaign.Count == 0) { listener.onUnavailable(); return; }
			listener.onFound();
			listener.onProgress(100);
			listener.onAvailable();
		}

		public void getFloatUnitTexture(string unit_id, AdunitListener listener) =>
			listener(unit_id, campaign.TryGetValue(unit_id, out var texture) ? texture : null);

		public void getNativeUnitTexture(string unit_id, AdunitListener listener) => getFloatUnitTexture(unit_id, listener);

		public void showEngagementWindow(string unit_id) { }
	}
}
