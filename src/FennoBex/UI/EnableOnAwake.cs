/*
 * On Awake, activates every GameObject in the inspector list. A null list does nothing, and an
 * empty entry logs an error naming this object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FennoBex.UI
{
    public class EnableOnAwake : MonoBehaviour
    {
        public List<GameObject> objectsToEnable;

        void Awake()
        {
            if (objectsToEnable != null)
            {
                for (int i = 0; i < objectsToEnable.Count; i++)
                {
                    if (objectsToEnable[i].isNotNull())
                    {
                        objectsToEnable[i].SetActive(true);
                    }
                    else
                    {
                        // A missing entry does not stop the loop, so later entries are still
                        // activated.
                        LogUtil.logError("EnableOnAwake NULL: " + gameObject.name, gameObject);
                    }
                }
            }
        }
    }
}
