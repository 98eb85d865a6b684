// Stand-in for the UnityRandom plugin: seeded random numbers (runs repeat) and a weighted shuffle bag.
using System.Collections.Generic;

public class UnityRandom {
	System.Random rnd;

	public UnityRandom(int seed) {
		rnd = new System.Random(seed);
	}

	// Uniform in [min, max].
	public float Range(int min, int max) {
		return (float)(min + rnd.NextDouble() * (max - min));
	}

	public float Value() {
		return (float)rnd.NextDouble();
	}

	public URandom.ShuffleBagCollection<string> ShuffleBag(Dictionary<string, int> weights) {
		URandom.ShuffleBagCollection<string> bag = new URandom.ShuffleBagCollection<string>(rnd);
		foreach (KeyValuePair<string, int> w in weights) {
			bag.Add(w.Key, w.Value);
		}
		return bag;
	}
}

namespace URandom {
	// Hands out each item as often as its weight, in shuffled order, and starts over when all are out.
	public class ShuffleBagCollection<T> {
		System.Random rnd;
		List<T> items = new List<T>();
		int left;

		public ShuffleBagCollection(System.Random rnd) {
			this.rnd = rnd;
		}

		public void Add(T item, int amount) {
			for (int i = 0; i < amount; i++) {
				items.Add(item);
			}
			left = items.Count;
		}

		// Picks one of the items left and swaps it behind them.
		public T Next() {
			if (left == 0) {
				left = items.Count;
			}
			int i = rnd.Next(left);
			left--;
			T item = items[i];
			items[i] = items[left];
			items[left] = item;
			return item;
		}
	}
}
