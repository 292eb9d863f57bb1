/*
 * Contract for a string-keyed property bag: values are set one at a time or from a Map, read back
 * as objects or callbacks, watched through per-key change callbacks, and enumerated by key.
 */
using System;
using System.Collections.Generic;
using SynoRel.observable;

public interface IScope
{
    void setProperty (Map<string, object> map);
    void setProperty (string key, object value);
    void monitorProperty (string key, Action<object> propertyChangeCallback);
    void stopMonitoring (string key, Action<object> callback);
    object getProperty (string key);
    OnElementCallback getCallback (string key);
    IEnumerable<string> getKeys ();
    bool contains (string key);
}
