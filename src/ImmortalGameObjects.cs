using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Robust interface to manage immortal game objects.
 * To be immortal you need to place your entity here.
 */
public class ImmortalGameObjects
{
    /// <summary>
    /// Only reachable through Get, so there is one shared list per domain.
    /// </summary>
    private ImmortalGameObjects()
    {
        this.m_immortals = new List<GameObject>();
    }

    public static ImmortalGameObjects Get
    {
        get
        {
            // Created lazily on first access.
            if (ImmortalGameObjects.m_singleton == null)
            {
                ImmortalGameObjects.m_singleton = new ImmortalGameObjects();
            }
            return ImmortalGameObjects.m_singleton;
        }
    }

    //add game object to cache
    //@param[in] gameObject game object to place into cache
    public void add(GameObject gameObject)
    {
        // This class only records membership and makes no engine calls. Duplicates are allowed.
        this.m_immortals.Add(gameObject);
    }
	
    //remove game object from cache
    //@param[in] gameObject game object to remove from cache
    public void remove(GameObject gameObject)
    {
        // Removes only the first occurrence, so an object added twice stays until removed twice.
        this.m_immortals.Remove(gameObject);
    }

    //check if specified game object is in cache
    //@param[in] gameObject game object to check for existence
    //@return true if game object exists in cache
    public bool check(GameObject gameObject)
    {
        return this.m_immortals.Contains(gameObject);
    }

    private static ImmortalGameObjects m_singleton;

    private List<GameObject> m_immortals;
}
