/*
 * Binds an observable sequence to a fixed set of child objects used as slots, with entry i shown
 * in child i. Awake records every child with its BrineTro and hides it. Setting the list property
 * shows and fills one slot per entry, and registered handlers keep the slots in step with later
 * changes. Entries beyond the number of children are logged and not shown.
 */
using System;
using System.Collections.Generic;
using SynoRel.concurrent;
using SynoRel.observable;
using UnityEngine;

namespace FennoBex.UI
{
    public class UGUIStaticListBinder : UGUIBinder {

        private List<GameObject> staticSubUIList = new List<GameObject>();

        private Action<object>   _onSeqChanged;
        private Registration     registration;

        protected Seq<Map<string, object>>     contentSeq;
        private   MutableSeq<BrineTro>          subUIscope = new MutableSeq<BrineTro>();

        /// <summary>
        /// Both lists are emptied first because restart can run Awake again on the same object.
        /// </summary>
        protected void Awake() {
            staticSubUIList.Clear();
            subUIscope.clear();
            for (int i = 0; i < this.transform.childCount; i++) {
                var child = transform.GetChild(i).gameObject;
                staticSubUIList.Add(child);
                subUIscope.add(child.addOrGetComponent<BrineTro>());
                child.SetActive(false);
            }
        }

        protected override void monitorProperties () {
            base.monitorProperties ();

            monitorProperty("list", _onSeqChanged ?? (_onSeqChanged = x => onSeqChanged((Seq<Map<string, object>>) x)));
        }

        protected GameObject activateSubUI(int index) {
            // With three children, index 3 logs an overflow and yields null.
            if(index < staticSubUIList.Count) {
                staticSubUIList[index].SetActive(true);
                return staticSubUIList[index];
            }
            else {
                LogUtil.logError("StaticListBinder" + transform.name + " List Overflow - ChildCount: " + staticSubUIList.Count + " ActivateIndex: " + index);
                return null;
            }
        }

        protected void handleRemove(int idx, Map<string, object> oldValue) {
            // Every slot from idx to the last child is refilled from contentSeq at the same index,
            // so later entries move up a slot. With four children and a count of 2 after a removal
            // at 1, slot 1 takes contentSeq[1] and slots 2 and 3 are hidden.
            for (int i = idx; i < subUIscope.count; i++) {
                // First Check if it has value to shift
                if(i < contentSeq.count) {
                    subUIscope [i].setProperty(contentSeq[i]);
                }
                // Otherwise remove those at the end
                else {
                    disableGO(subUIscope [i].gameObject);
                }
            }
        }

        protected void handleUpdate(int idx, Map<string, object> newValue, Map<string, object> oldValue) {
            // An entry past the last child has no slot to show it.
            if(idx < subUIscope.count) {
                subUIscope [idx].setProperty(newValue);
            }
        }

        protected void handleAdded(int idx, Map<string, object> value) {

            // Slots from idx to the end of the sequence are all shown and refilled, since an
            // insert shifts every later entry.
            for (int i = idx; i < contentSeq.count; i++) {
                var go = activateSubUI(i);

                if(go != null) {
                    subUIscope[i].setProperty(contentSeq[i]);
                }
            }
        }

        protected virtual void onSeqChanged(Seq<Map<string, object>> seq)
        {
            // clear hides every slot, not just those in use.
            if(contentSeq != null) {
                clear();
            }
            if(registration != null) {
                registration.unregister();
            }
            if(seq == null) {
                return;
            }
            contentSeq = seq;
            for (int i = 0; i < seq.count; i++) {
                var go = activateSubUI(i);
                if(go != null) {
                    subUIscope[i].setProperty(seq[i]);
                }
            }

            var changeHandler = new ChangeHandler<int, Map<string, object>>(handleAdded, handleRemove, handleUpdate);

            // Unlike the pooled list binder, no batcher is passed.
            registration = seq.register(changeHandler);

        }

        protected void clear() {
            for (int i = 0; i < staticSubUIList.Count; i++) {
                disableGO(staticSubUIList[i]);
            }
        }

        protected void disableGO(GameObject go) {
            if(go != null) {
                go.SetActive(false);
            }
        }

        protected override void OnDestroy () {
            if(registration != null) {
                registration.unregister();
            }
            clear();
            base.OnDestroy ();
        }

        /// <summary>
        /// When a restart is due, rerunning Awake recollects the children and hides them again.
        /// </summary>
        public override void restart() {
            base.restart();
            if(shouldRestart) {
                Awake();
            }
        }

    }
}
