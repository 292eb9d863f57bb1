/*
 * Base binder that links a GameObject to the nearest MonoScope among its parents and mirrors scope
 * properties onto the object. Start finds the scope, then monitorProperties subscribes callbacks
 * through monitorProperty, which records each pair in stopMonitor. unmonitorAllProperties later
 * replays those pairs to unsubscribe, on destroy, on markRestart or in resetMonitorProperties.
 * Subclasses extend monitorProperties by calling the base version and then adding their own
 * properties. After markRestart, a single restart re-runs Start once.
 */
using System;
using System.Collections.Generic;

using SynoRel.utilities;

using UnityEngine;

namespace FennoBex.UI
{
    public class UGUIBinder : MonoBehaviour
    {
        /// <summary>
        /// May be assigned in the inspector. Otherwise findScope fills it from the parents and
        /// keeps the result.
        /// </summary>
        public MonoScope myScope;

        [SerializeField]
        private bool listenForPhysicalBackButton;

        public bool canSetActive = true;

        /// <summary>
        /// Set by markRestart and cleared by restart, so restart does nothing unless markRestart
        /// ran first.
        /// </summary>
        protected bool shouldRestart = false;

        /// <summary>
        /// Created once per binder and reused, so every subscription cycle passes the scope the
        /// same delegate instance.
        /// </summary>
        private Action<object> _changeGameObjectEnabled;
        
        /// <summary>
        /// Name and callback pairs passed to the scope, kept so the identical pair can be
        /// unsubscribed later.
        /// </summary>
        private List<KeyValuePair<string, Action<object>>> stopMonitor = new List<KeyValuePair<string, Action<object>>>(10);

        public virtual void restart()
        {
            if (shouldRestart)
            {
                // Re-runs findScope and monitorProperties. markRestart has already unsubscribed,
                // so the scope gets no duplicate callbacks.
                this.Start();
                shouldRestart = false;
            }
        }
        
        protected virtual void Start()
        {
            findScope();
            monitorProperties();
        }

        void Update(){
            if(listenForPhysicalBackButton && Input.GetKeyDown(KeyCode.Escape)){
                // The callback is looked up on every Escape press. If none is registered, the
                // press is ignored.
                OnElementCallback cb = myScope.getCallback( "androidPhyBkCB");
                if(cb != null){
                   cb.Invoke(this, new object[0]);
                }
            }
        }

        public MonoScope findScope()
        {
            if (myScope == null)
            {
                this.myScope = AGTools.FindInParents<MonoScope>(gameObject);
            }

            if (myScope == null)
            {
                // Only logs the problem, so callers get null, and the monitorProperty calls that
                // follow in Start would dereference a null scope.
                LogUtil.logError("Scope not found, " + this.ToString(), null);
            }

            return myScope;
        }

        protected virtual void monitorProperties()
        {
            if (canSetActive)
            {
                // The scope's value is cast to bool, so a value of any other type throws
                // InvalidCastException when the callback runs.
                monitorProperty("enable", _changeGameObjectEnabled ?? (_changeGameObjectEnabled = (x) => { this.changeGameObjectEnabled((bool) x); }));
            }
        }
        
        protected void monitorProperty(string propertyName, Action<object> callback)
        {
            // A null or empty name is neither subscribed nor recorded.
            if (!string.IsNullOrEmpty(propertyName))
            {
                myScope.monitorProperty(propertyName, callback);
                stopMonitor.Add(new KeyValuePair<string, Action<object>>(propertyName, callback));
            }
        }

        protected virtual void unmonitorAllProperties()
        {
            if (stopMonitor.Count > 0)
            {
                for (int i = 0; i < stopMonitor.Count; i++)
                {
                    myScope.stopMonitoring(stopMonitor[i].Key, stopMonitor[i].Value);
                }
            }

            // Cleared after unsubscribing, so a second call does nothing until properties are
            // monitored again.
            stopMonitor.Clear();
        }

        public void resetMonitorProperties()
        {
            unmonitorAllProperties();
            monitorProperties();
        }


        public virtual void changePositionX(float value)
        {
            // The new Vector3 has z = 0, so local z is reset. For example, local (5, 2, 3) with
            // value 7 becomes (7, 2, 0).
            this.transform.localPosition = new Vector3(value, this.transform.localPosition.y);
        }

        public virtual void changePositionY(float value)
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, value);
        }

        public virtual void changePositionXY(Vector2 value)
        {
            // z is reset to 0 here as well.
            this.transform.localPosition = new Vector3(value.x, value.y);
        }

        public virtual void changeRotationZ(float value)
        {
            // Replaces the whole local rotation, so any X or Y rotation is discarded.
            this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value));
        }

        public virtual void changeGameObjectEnabled(bool value)
        {
            // SetActive is called only when the active state would actually change.
            if (value == true)
            {
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(value);
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(value);
                }
            }
        }
        
        public void showGameObject()
        {
            changeGameObjectEnabled(true);
        }

        public void hideGameObject()
        {
            changeGameObjectEnabled(false);
        }

        public virtual void changeScale(Vector3 value)
        {
            transform.localScale = value;
        }

        protected virtual void OnDestroy()
        {
            // Unsubscribes so the scope keeps no callbacks into a destroyed binder.
            unmonitorAllProperties();
        }

        public void markRestart()
        {
            shouldRestart = true;
            // Unsubscribes now. The next restart subscribes again through Start.
            unmonitorAllProperties();
        }

        protected virtual void OnDisable()
        {
            
        }

        public void disableGameObject()
        {
            changeGameObjectEnabled(false);
        }
    }
}
