/*
 * Keeps a list of id and GameObject pairs and looks entries up by linear scan, either by the
 * GameObject's Unity instance ID or by the stored integer id, returning the first match or null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo;

[ExecuteInEditMode]
public class IndexManager : MonoBehaviour
{
    public ArrayList cachedObjects;

    public List<ObjectIndexer> m_sceneObjects = new List<ObjectIndexer>();

    public ObjectIndexer FindByGameObject(GameObject obj)
    {
        ObjectIndexer objectIndexer = null;
        foreach (ObjectIndexer sceneObject in m_sceneObjects)
        {
            // A null obj argument throws here, because its GetInstanceID is called on each loop
            // pass.
            if (sceneObject.m_obj.GetInstanceID() == obj.GetInstanceID())
            {
                objectIndexer = sceneObject;
                break;
            }
        }

        return objectIndexer;
    }

    public ObjectIndexer FindByID(int id)
    {
        ObjectIndexer objectIndexer = null;
        foreach (ObjectIndexer sceneObject in m_sceneObjects)
        {
            // Only the first entry with this id is returned; later duplicates are never reached.
            if (sceneObject.m_id == id)
            {
                objectIndexer = sceneObject;
                break;
            }
        }

        return objectIndexer;
    }
}
