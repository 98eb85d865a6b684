// Stand-in for PathologicalGames' PoolManager: the spawn pools of the loaded scenes by pool name.
using System.Collections.Generic;

namespace PathologicalGames {
	public static class PoolManager {
		// A SpawnPool adds itself here when its object wakes and leaves when it is destroyed.
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}
}
