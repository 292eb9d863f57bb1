/*
 * Keeps one pooled child object per entry of an observable sequence. Setting the list property
 * rebuilds all children and registers handlers for later adds, removes and updates, while
 * listPrespawn preloads instances. subUIscope holds each child's BrineTro at its entry's index.
 * Every instance is taken from and returned to ListBinderResourceManager, keyed by the template,
 * which Awake registers and OnDestroy unregisters.
 */
using System;
using SynoRel.concurrent;
using SynoRel.observable;
using UnityEngine;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUIListBinder : UGUIBinder {

        /// <summary>
        /// The prefab copied for each entry; subclasses can supply another through subUI.
        /// </summary>
        public GameObject          subUITemplate;

        /// <summary>
        /// Each delegate is built once and reused, so every monitorProperties pass hands the same
        /// instance to monitorProperty.
        /// </summary>
        private Action<object>     _onSeqChanged;
        private Action<object>     _prespawn;
        private Registration       registration;

        protected Seq<Map<string, object>> contentSeq;
        private   MutableSeq<BrineTro>      subUIscope = new MutableSeq<BrineTro>();

        protected virtual GameObject subUI { get { return subUITemplate; } }

        protected virtual void Awake()
        {
            if(subUI != null) {
                ListBinderResourceManager.instance.register(subUI, this);
            }
        }

        protected override void monitorProperties () {
            base.monitorProperties ();

            monitorProperty("list", _onSeqChanged ?? (_onSeqChanged = x => onSeqChanged((Seq<Map<string, object>>) x)));
            monitorProperty("listPrespawn", _prespawn ?? (_prespawn = x => prespawn((int)x)));
        }

        private void prespawn(int size) {
            if(subUI != null) {
                ListBinderResourceManager.instance.preloadInstance(subUI, size);
            }
        }

        protected virtual void onSeqChanged(Seq<Map<string, object>> seq)
        {
            if(contentSeq != null) {
                clear();
            }
            // Only one sequence may drive this list, so the old registration is dropped before a
            // new one is made or the list is left empty.
            if(registration != null) {
                registration.unregister();
            }
            if(seq == null) {
                return;
            }
            contentSeq = seq;
            for (int i = 0; i < seq.count; i++) {
                var go = createNewSubUI(i);
                if(go != null) {
                    subUIscope[i].setProperty(seq[i]);
                }
            }

            var changeHandler = new ChangeHandler<int, Map<string, object>>(handleAdded, handleRemove, handleUpdate);

            // Changes are delivered through batcher, which hands the batch flag and operation to
            // the resource manager under this template.
            registration = seq.register(batcher, changeHandler);
        }

        private void batcher(bool batch, Procedure op) {
            ListBinderResourceManager.instance.batcher(subUI, batch, op);
        }

        protected virtual void clear() {
            for (int i = 0; i < subUIscope.count; i++) {
                subUIscope [i].dispose();
                destroyGO(subUIscope [i].gameObject);
            }
            subUIscope.clear();
        }

        protected virtual void handleAdded(int idx, Map<string, object> value) {
            createNewSubUI(idx);

            subUIscope[idx].setProperty(value);

            // SetParent adds the new object as the last child, so indices from idx on are
            // reassigned. Inserting at 1 among four children puts it at 1 and moves the former
            // children 1, 2 and 3 to 2, 3 and 4.
            for (int i = idx; i < subUIscope.count; i++) {
                subUIscope[i].transform.SetSiblingIndex(i);
            }
        }

        protected virtual void handleUpdate(int idx, Map<string, object> newValue, Map<string, object> oldValue) {
            subUIscope [idx].setProperty(newValue);
        }

        /// <summary>
        /// Disposes and returns the object at idx, then removes its scope so later entries shift
        /// down one index.
        /// </summary>
        protected virtual void handleRemove(int idx, Map<string, object> oldValue) {
            subUIscope[idx].dispose();
            destroyGO(subUIscope[idx].gameObject);
            subUIscope.removeAt(idx);
        }

        /// <summary>
        /// Parents a pooled instance without keeping its world position and resets its scale to
        /// one. It then activates the instance, inserts its BrineTro at index, and restarts every
        /// UGUIBinder beneath it, inactive ones included, pairing with the markRestart in
        /// destroyGO.
        /// </summary>
        protected virtual GameObject createNewSubUI(int index) {
            var go = ListBinderResourceManager.instance.getInstance(subUI);
            go.transform.position = this.transform.position;
            go.transform.rotation = this.transform.rotation;
            go.transform.SetParent(this.transform, false);
            go.transform.localScale = Vector3.one;

            go.SetActive(true);

            subUIscope.insert(index, go.addOrGetComponent<BrineTro>());

            var uiBinders = go.GetComponentsInChildren<UGUIBinder>(true);
            for (int i = 0; i < uiBinders.Length; i++) {
                uiBinders[i].restart();
            }

            return go;
        }

        /**
         * You can override this method to change the destroy behavior.
         */
        protected virtual void destroyGO(GameObject go) {
            // Binders are marked before the object goes back to the pool, so the restart in
            // createNewSubUI rebinds them on reuse.
            var uiBinders = go.GetComponentsInChildren<UGUIBinder>(true);
            for (int i = 0; i < uiBinders.Length; i++) {
                uiBinders[i].markRestart();
            }

            ListBinderResourceManager.instance.returnInstance(subUI, go);
        }

        protected override void OnDestroy () {
            if(registration != null) {
                registration.unregister();
            }
            clear();
            ListBinderResourceManager.instance.unregister(subUI, this);
            base.OnDestroy ();
        }

    }
}
