/*
 * Keeps a queue of inactive instances per prefab so objects can be reused instead of instantiated,
 * and survives scene loads. Get pulls from the prefab's queue or instantiates, Put deactivates an
 * object and parents it under the pool either at once or after a delay, and DestroySmart returns
 * Cube children to the Cube queue before destroying the rest. The prefab passed to Put must be the
 * one later passed to Get, since it is the dictionary key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameObjectPool : Singleton<GameObjectPool> 
{
    Dictionary<GameObject, Queue<GameObject>> pools = new Dictionary<GameObject, Queue<GameObject>>();


    public GameObject Get(
        GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        Queue<GameObject> poolQueue;
        // The first request for a prefab only registers its empty queue and always instantiates.
        if (!pools.TryGetValue(prefab, out poolQueue))
        {
            pools.Add(prefab, new Queue<GameObject>());
            if (parent != null)
                return Instantiate(prefab, position, rotation, parent);
            else
                return Instantiate(prefab, position, rotation);
        }

        GameObject gameObject = null;
        // Pooled entries destroyed meanwhile compare equal to null under Unity's equality and are
        // skipped; an emptied queue falls back to instantiation.
        do
        {
            if (poolQueue.Count == 0)
            {
                if (parent != null)
                    return Instantiate(prefab, position, rotation, parent);
                else
                    return Instantiate(prefab, position, rotation);
            }
            gameObject = poolQueue.Dequeue();

        } while (gameObject == null);
            
        // Without a parent argument, a reused object stays parented under the pool.
        if (parent != null)
            gameObject.transform.SetParent(parent);
        gameObject.SetActive(true);
        // Re-enables each MonoBehaviour on the root object only, not on its children.
        foreach (MonoBehaviour component in gameObject.GetComponents<MonoBehaviour>())
            component.enabled = true;

        gameObject.transform.position = position;
        gameObject.transform.rotation = rotation;
        return gameObject;
    }


    public void Put(GameObject prefab, GameObject gameObject, float delayToDisable = 0)
    {
        Queue<GameObject> poolQueue;
        if (!pools.TryGetValue(prefab, out poolQueue))
        {
            pools.Add(prefab, new Queue<GameObject>());
            poolQueue = pools[prefab];
        }

        if (delayToDisable == 0)
        {
            gameObject.SetActive(false);
            gameObject.transform.SetParent(transform, true);
            poolQueue.Enqueue(gameObject);
        }
        else
            StartCoroutine(DisableAndChangeParentAfterDelay(prefab, gameObject, delayToDisable));
    }


    public void DestroySmart(GameObject gameObj, float delay)
    {
        StartCoroutine(DestroyCoroutine(gameObj, delay));
    }


    IEnumerator DestroyCoroutine(GameObject gameObj, float delay)
    {
        yield return new WaitForSeconds(delay);
        DestroySmart(gameObj);
    }


    public void DestroySmart(GameObject gameObj)
    {
        if (gameObj == null)
            return;
        
        // Put reparents each cube under the pool first, so the Destroy below does not take the
        // cubes with the root.
        foreach (Cube cube in gameObj.GetComponentsInChildren<Cube>())
        {
            Put(Prefabs.Cube, cube.gameObject);
        }
        Destroy(gameObj);
    }


    public void DestroySmartAll(string tag)
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
        foreach (GameObject go in gos)
            DestroySmart(go);
    }


    IEnumerator DisableAndChangeParentAfterDelay(
        GameObject prefab, GameObject gameObject, float delay)
    {
        yield return new WaitForSeconds(delay);
        // An object destroyed during the wait is dropped instead of queued.
        if (gameObject == null)
            yield break;
        gameObject.transform.SetParent(transform, false);
        gameObject.SetActive(false);
        pools[prefab].Enqueue(gameObject);
    }


    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
