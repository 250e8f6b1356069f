using UnityEngine;
using System.Collections.Generic;

// Pools of instances of Resources prefabs: "of" for the game, "ui" for the system UI.
// An instance is named after the last part of its path and pooled under its name when it comes
// back, so a caller that renamed it names it back before returning it.
public class ResourcePool
{
    public static readonly ResourcePool of = new ResourcePool("ResourcePool");
    public static readonly ResourcePool ui = new ResourcePool("ResourcePool UI");

    private string _holderName;
    private GameObject _holder;
    private Dictionary<string, List<GameObject>> _pool = new Dictionary<string, List<GameObject>>();

    private ResourcePool(string holderName)
    {
        _holderName = holderName;
    }

    // The object that keeps returned instances, through every scene.
    private Transform holder
    {
        get
        {
            if (_holder == null)
            {
                _holder = new GameObject(_holderName);
                Object.DontDestroyOnLoad(_holder);
            }
            return _holder.transform;
        }
    }

    // A pooled instance (active, at the scene's root) or a new one.
    public GameObject getResource(string resourcesPath)
    {
        string name = resourcesPath.Substring(resourcesPath.LastIndexOf('/') + 1);

        List<GameObject> list;
        if (_pool.TryGetValue(name, out list))
        {
            while (list.Count > 0)
            {
                GameObject pooled = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);

                // gone with the parent it was left under
                if (pooled != null)
                {
                    pooled.transform.parent = null;
                    pooled.SetActive(true);
                    return pooled;
                }
            }
        }

        GameObject go = Object.Instantiate(Resources.Load(resourcesPath)) as GameObject;
        go.name = name;
        return go;
    }

    // Deactivates the instance and pools it. local: kept under the pool's own object (default);
    // false leaves it under its parent, and it is lost if that parent is destroyed.
    public void returnResource(GameObject go, bool local = true)
    {
        go.SetActive(false);
        if (local)
        {
            go.transform.parent = holder;
        }

        List<GameObject> list;
        if (!_pool.TryGetValue(go.name, out list))
        {
            list = new List<GameObject>();
            _pool[go.name] = list;
        }
        if (!list.Contains(go))
        {
            list.Add(go);
        }
    }
}
