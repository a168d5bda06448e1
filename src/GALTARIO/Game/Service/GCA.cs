namespace GALTARIO.Game.Service {
	/// <summary>
	/// A game achievement: its id, as the achievement service and the unclaimed list know it, and
	/// the count that completes it. Converts to its id, so it can be passed where an id is taken.
	/// </summary>
	public class GCA {
		public readonly string id;
		public readonly int maxAmount;

		public GCA(string id, int maxAmount) {
			this.id = id;
			this.maxAmount = maxAmount;
		}

		public static implicit operator string(GCA gca) {
			return gca == null ? null : gca.id;
		}

		public override string ToString() {
			return id;
		}
	}
}
