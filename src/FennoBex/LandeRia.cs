/*
 * Registers this scope with the singleton UIController on Start, under the configured panelName
 * or, when useGameObjectName is set, under this GameObject's name instead.
 */
using UnityEngine;

namespace FennoBex
{
    [RequireComponent(typeof(UI.UGUIBinder))]
    public class LandeRia : AGScope
    {
        public string panelName;
        public bool useGameObjectName = false;
        
        // Use this for initialization
        void Start()
        {
            if (useGameObjectName)
            {
                this.panelName = gameObject.name;
            }
            UIController.instance.claimPanelNamespace(panelName, this);
        }
    }
}
