using System;
using System.Collections.Generic;
using System.Linq;
using SynoRel.concurrent;
using SynoRel.observable;
using SynoRel.utilities;
using UnityEngine;

namespace FennoBex
{
    /// <summary>
    /// The scope binders find in their parents. It keeps the values of the map it is given and
    /// hands them to each key's monitors: at once to a new monitor of a key that has a value, and
    /// on every write of the map, even an unchanged one. A removed key is dropped without notice.
    /// A plain MonoScope below another scope keeps nothing itself: it stands for that scope's keys
    /// "name.key", name being its GameObject's, so a child "optionButton" reaches
    /// "optionButton.leftClickCallback".
    /// </summary>
    public class MonoScope : MonoBehaviour, IScope
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private readonly Dictionary<string, List<Action<object>>> monitors = new Dictionary<string, List<Action<object>>>();
        private Registration mapRegistration;

        /// <summary>
        /// AGScope and BrineTro hold maps of their own; a plain MonoScope forwards under its name.
        /// </summary>
        protected virtual bool namespaced
        {
            get { return true; }
        }

        private MonoScope outer
        {
            get
            {
                if (!namespaced || mapRegistration != null || transform.parent == null) return null;
                return AGTools.FindInParents<MonoScope>(transform.parent.gameObject);
            }
        }

        private string prefixed(string key)
        {
            return gameObject.name + GalnoNex.SEPERATOR + key;
        }

        public void setProperty(Map<string, object> map)
        {
            clearProperties();
            var entries = map.ToList();
            foreach (var kv in entries)
            {
                properties[kv.Key] = kv.Value;
            }
            mapRegistration = map.register((k, v) => store(k, v), (k, v) => properties.Remove(k), (k, v, old) => store(k, v));
            // Monitors may write to the map; each key is handed its value as it stands then.
            foreach (var kv in entries)
            {
                object value;
                if (properties.TryGetValue(kv.Key, out value)) notify(kv.Key, value);
            }
        }

        public void setProperty(string key, object value)
        {
            var scope = outer;
            if (scope != null) scope.setProperty(prefixed(key), value);
            else store(key, value);
        }

        public void monitorProperty(string key, Action<object> propertyChangeCallback)
        {
            var scope = outer;
            if (scope != null)
            {
                scope.monitorProperty(prefixed(key), propertyChangeCallback);
                return;
            }
            List<Action<object>> list;
            if (!monitors.TryGetValue(key, out list)) monitors[key] = list = new List<Action<object>>();
            list.Add(propertyChangeCallback);
            object value;
            if (properties.TryGetValue(key, out value)) call(propertyChangeCallback, value);
        }

        public void stopMonitoring(string key, Action<object> callback)
        {
            var scope = outer;
            List<Action<object>> list;
            if (scope != null) scope.stopMonitoring(prefixed(key), callback);
            else if (monitors.TryGetValue(key, out list)) list.Remove(callback);
        }

        public object getProperty(string key)
        {
            var scope = outer;
            if (scope != null) return scope.getProperty(prefixed(key));
            object value;
            return properties.TryGetValue(key, out value) ? value : null;
        }

        public OnElementCallback getCallback(string key)
        {
            return getProperty(key) as OnElementCallback;
        }

        public IEnumerable<string> getKeys()
        {
            var scope = outer;
            if (scope == null) return properties.Keys.ToList();
            var prefix = prefixed(string.Empty);
            return scope.getKeys().Where(k => k.StartsWith(prefix)).Select(k => k.Substring(prefix.Length));
        }

        public bool contains(string key)
        {
            var scope = outer;
            return scope != null ? scope.contains(prefixed(key)) : properties.ContainsKey(key);
        }

        /// <summary>
        /// Leaves the bound map and forgets its values without telling the monitors.
        /// </summary>
        protected void clearProperties()
        {
            if (mapRegistration != null) mapRegistration.unregister();
            mapRegistration = null;
            properties.Clear();
        }

        private void store(string key, object value)
        {
            properties[key] = value;
            notify(key, value);
        }

        private void notify(string key, object value)
        {
            List<Action<object>> list;
            if (!monitors.TryGetValue(key, out list)) return;
            foreach (var callback in list.ToArray())
            {
                call(callback, value);
            }
        }

        private void call(Action<object> callback, object value)
        {
            try
            {
                callback(value);
            }
            catch (Exception e)
            {
                LogUtil.logException(e, this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (mapRegistration != null) mapRegistration.unregister();
        }
    }
}
