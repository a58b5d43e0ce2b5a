// Stand-in for Path-o-logical's PoolManager (no engine here): named pools that spawn copies of registered prefabs and reuse despawned ones.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                if (pools.TryGetValue(poolName, out SpawnPool pool) && pool) return pool;
                throw new KeyNotFoundException("PoolManager: no pool named " + poolName);
            }
        }

        public bool ContainsKey(string poolName) => pools.TryGetValue(poolName, out SpawnPool pool) && pool;

        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName).AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly HashSet<Transform> spawned = new HashSet<Transform>();
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        public Transform group => transform;

        public void AddPrefab(Transform prefab) { prefabs[prefab.name] = prefab; }

        public Transform Spawn(string prefabName) => Spawn(prefabName, Vector3.zero, Quaternion.identity, null);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, pos, rot, null);
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (prefabs.TryGetValue(prefabName, out Transform prefab)) return Spawn(prefab, pos, rot, parent);
            Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
            return null;
        }

        public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity, null);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(prefab, pos, rot, null);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            despawned.RemoveAll(t => !t);
            Transform item = despawned.Find(t => prefabOf[t] == prefab);
            if (item) despawned.Remove(item);
            else
            {
                item = Instantiate(prefab);
                prefabOf[item] = prefab;
            }
            item.SetParent(parent ? parent : group);
            item.position = pos;
            item.rotation = rot;
            spawned.Add(item);
            item.gameObject.SetActive(true);
            item.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return item;
        }

        public bool IsSpawned(Transform instance) => instance && spawned.Contains(instance);

        public void Despawn(Transform instance)
        {
            if (!IsSpawned(instance)) return;
            spawned.Remove(instance);
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(group);
            despawned.Add(instance);
        }

        public void Despawn(Transform instance, float seconds)
        {
            if (IsSpawned(instance)) StartCoroutine(DespawnLater(instance, seconds));
        }

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance);
        }
    }
}
