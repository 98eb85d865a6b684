// Stand-in for PathologicalGames' SpawnPool: instances of its prefabs, reused after they are despawned.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public class SpawnPool : MonoBehaviour {
		public string poolName = "";
		// Prefabs by name: inactive objects that the scene gives the pool.
		public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		List<Transform> spawned = new List<Transform>();
		List<Transform> despawned = new List<Transform>();

		void Awake() {
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy() {
			SpawnPool pool;
			if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool == this)
				PoolManager.Pools.Remove(poolName);
		}

		public void AddPrefab(Transform prefab) {
			prefabs[prefab.name] = prefab;
		}

		public Transform Spawn(string prefabName) {
			return Spawn(prefabName, null);
		}

		public Transform Spawn(string prefabName, Transform parent) {
			Transform prefab = prefabs[prefabName];
			return Spawn(prefabName, prefab.position, prefab.rotation, parent);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) {
			return Spawn(prefabName, pos, rot, null);
		}

		// Reuses a despawned instance or makes one (named as its prefab), places it and wakes it.
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent) {
			Transform inst = despawned.Find(t => t != null && t.name == prefabName);
			if (inst != null) {
				despawned.Remove(inst);
			} else {
				inst = (Transform)Instantiate(prefabs[prefabName]);
				inst.name = prefabName;
			}
			spawned.Add(inst);
			inst.SetParent(parent != null ? parent : transform, false);
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			inst.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform inst) {
			Despawn(inst, null);
		}

		public void Despawn(Transform inst, float seconds) {
			StartCoroutine(DespawnLater(inst, seconds));
		}

		// Puts the instance to sleep under the given parent, or under the pool.
		public void Despawn(Transform inst, Transform parent) {
			if (!spawned.Remove(inst)) return;
			despawned.Add(inst);
			inst.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			inst.gameObject.SetActive(false);
			inst.SetParent(parent != null ? parent : transform, false);
		}

		IEnumerator DespawnLater(Transform inst, float seconds) {
			yield return new WaitForSeconds(seconds);
			Despawn(inst);
		}

		public bool IsSpawned(Transform inst) {
			return spawned.Contains(inst);
		}
	}
}
