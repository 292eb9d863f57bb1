/*
 * A singleton, created on first access, that keeps one BulkObjectPool of GameObjects for each
 * prefab and shares it among the list binders that register for that prefab. register records a
 * binder-to-prefab reference and, on the first registration for a prefab, builds the pool and a
 * folder GameObject that persists across scene loads. unregister drops the reference, then
 * disposes and forgets every pool whose prefab ReferenceCount.purge hands back. The get, return,
 * preload and bulk-op methods index the pool dictionary directly, so each needs an earlier
 * register for that prefab or it throws KeyNotFoundException.
 */
using SynoRel.concurrent;
using SynoRel.datastructure;
using SynoRel.pooling;
using UnityEngine;

namespace FennoBex.UI
{
    public class ListBinderResourceManager
    {
        private static ListBinderResourceManager _instance;
        private GameObject listGOPool;
        /// <summary>
        /// Tracks which binders currently reference which prefab, and decides when a prefab's pool
        /// can be dropped.
        /// </summary>
        private ReferenceCount<MonoBehaviour, Object> refCount = new ReferenceCount<MonoBehaviour, Object>();
        /// <summary>
        /// Keyed by prefab. Each entry has a matching folder in poolFolders, and the two are added
        /// and removed together.
        /// </summary>
        private System.Collections.Generic.Dictionary<Object, BulkObjectPool<GameObject>> objectPools = new System.Collections.Generic.Dictionary<Object, BulkObjectPool<GameObject>>();
        private System.Collections.Generic.Dictionary<Object, GameObject> poolFolders = new System.Collections.Generic.Dictionary<Object, GameObject>();

        public ListBinderResourceManager()
        {
            listGOPool = new GameObject("listGOPool");
            // Kept across scene loads together with the per-prefab folders.
            GameObject.DontDestroyOnLoad(listGOPool);
        }
        
        public static ListBinderResourceManager instance
        {
            get
            {
                return _instance ?? (_instance = new ListBinderResourceManager());
            }
        }

        public void register(Object prefabBase, MonoBehaviour listBinder)
        {
            // The reference is recorded on every call, even when a pool already exists, so several
            // binders using one prefab share a single pool.
            refCount.makeReference(listBinder, prefabBase);

            if (!objectPools.ContainsKey(prefabBase))
            {
                // Named after the prefab plus "Pool", left without a parent and kept across scene
                // loads. It holds both new and reset instances.
                var subFolder = new GameObject(prefabBase.name + "Pool");
                subFolder.transform.parent = null;
                GameObject.DontDestroyOnLoad(subFolder);
                poolFolders[prefabBase] = subFolder;

                // The first delegate instantiates the prefab under the folder and activates it.
                // The second resets an instance, the third reactivates one, and the fourth
                // destroys one.
                objectPools.Add(prefabBase, new BulkObjectPool<GameObject>(() =>
                {
                    var inst = (GameObject) GameObject.Instantiate(prefabBase, subFolder.transform);
                    inst.SetActive(true);
                    return inst;
                }, (go) =>
                {
                    go.SetActive(false);
                    // Passing false keeps local rather than world position, so the instance keeps
                    // its layout values under the folder.
                    go.transform.SetParent(subFolder.transform, false);

                    var junks = go.transform.getChildWithTag("Junk");
                    for (int i = 0; i < junks.Count; i++)
                    {
                        // DestroyImmediate removes children tagged Junk at once, not at the end of
                        // the frame, so they are gone when this callback returns.
                        Object.DestroyImmediate(junks[i].gameObject);
                    }

                    var finishes = go.transform.getChildWithTag("Finish");
                    for (int i = 0; i < finishes.Count; i++)
                    {
                        // Children tagged Finish are only deactivated, not destroyed, so they stay
                        // part of the pooled instance.
                        finishes[i].gameObject.SetActive(false);
                    }
                }, (go) =>
                {
                    go.SetActive(true);
                }, (go) =>
                {
                    Object.Destroy(go);
                }));
            }
        }

        public void unregister(Object prefabBase, MonoBehaviour listBinder)
        {
            refCount.removeReference(listBinder, prefabBase);

            // Pools for each prefab that purge hands back are disposed and dropped with their
            // folders, so a later register builds a fresh pool.
            refCount.purge((objs) =>
            {
                foreach (var obj in objs)
                {
                    BulkObjectPool<GameObject> pool;
                    if (objectPools.TryGetValue(obj, out pool))
                    {
                        pool.dispose();
                        objectPools.Remove(obj);
                        Object.Destroy(poolFolders[obj]);
                        poolFolders.Remove(obj);
                    }
                }
            });
        }

        public GameObject getInstance(Object prefabBase)
        {
            // Throws KeyNotFoundException if register was never called for this prefab.
            return objectPools[prefabBase].pop();
        }

        public void preloadInstance(Object prefabBase, int size)
        {
            objectPools[prefabBase].preload(size);
        }

        public void returnInstance(Object prefabBase, GameObject inst)
        {
            objectPools[prefabBase].push(inst);
        }

        public void batcher(Object prefabBase, bool batch, Procedure op)
        {
            // When batch is false, op runs without any bulk bracketing.
            var pool = objectPools[prefabBase];

            if (batch)
            {
                pool.beginBulkOp();
            }

            op();

            if (batch)
            {
                pool.finishBulkOp();
            }
        }

        /// <summary>
        /// Split form of batcher for work spread over several calls. Callers pair it with
        /// finishBulkOp on the same prefab, as batcher does.
        /// </summary>
        public void beginBulkOp(Object prefabBase)
        {
            var pool = objectPools[prefabBase];
            pool.beginBulkOp();
        }

        public void finishBulkOp(Object prefabBase)
        {
            var pool = objectPools[prefabBase];
            pool.finishBulkOp();
        }
    }
}
