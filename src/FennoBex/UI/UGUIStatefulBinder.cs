/*
 * Shows the child objects whose names list the current state and hides the rest. Awake maps each
 * child to the set of comma-separated, trimmed names it carries, and the state property feeds
 * changeState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoRel.concurrent;
using UnityEngine;

namespace FennoBex.UI
{

    public class UGUIStatefulBinder : UGUIBinder
    {

        public Procedure onStateChange;

        protected Dictionary<HashSet<string>, GameObject> stateDict = new Dictionary<HashSet<string>, GameObject>();
        protected string currentState;

        private Action < object > _changeState;

        protected virtual void Awake() {
            foreach(Transform child in transform) {
                // A child named "idle, hover" shows for idle or hover. Sets compare by reference,
                // so children with equal names each keep an entry.
                stateDict[new HashSet<string>(child.name.Split(',').ToList().ConvertAll(s => s.Trim()))] = child.gameObject;
            }
        }

        protected override void monitorProperties () {
            base.monitorProperties ();
            monitorProperty ("state", _changeState ?? (_changeState = changeState));
        }

        public virtual void changeState(object value) {
            var state = value.ToString();
            currentState = state;

            foreach(var kvp in stateDict) {
                kvp.Value.SetActive(kvp.Key.Contains(state));
            }

            if(onStateChange != null) {
                onStateChange();
            }
        }

    }
}
