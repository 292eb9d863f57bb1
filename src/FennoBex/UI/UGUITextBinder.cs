/*
 * Writes bound text into a Unity Text, either directly from the text property or from a template.
 * Each {name} placeholder in the template is filled from the scope property of that name. A
 * template splits into literal pieces and empty slots. Each placeholder gets its own watcher,
 * which fills its slot and rewrites the whole string. Start treats text already on the component
 * as the template, and stopMonitor records every watcher so it can be stopped or re-attached.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using SynoRel.concurrent;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace FennoBex.UI
{
    public class UGUITextBinder : UGUIBinder
    {

        /// <summary>
        /// Matches a brace followed by one or more characters other than a closing brace, then a
        /// closing brace, and captures the inside as variableName; {} stays literal text.
        /// </summary>
        private static readonly Regex vr = new Regex("{(?'variableName'[^}]+)}");
        private const string variablePattern = "{(?'variableName'[^}]+)}";
        private const string VARIABLE_NAME_GROUP = "variableName";

        public Text myText;

        public bool canChangeText = true;
        public bool canChangeTemplate = true;

        private Action<object> _changeText;
        private Action<object> _changeTemplate;
        private List<string> template = new List<string>();
        private List<KeyValuePair<string, Action<object>>> stopMonitor = new List<KeyValuePair<string, Action<object>>>();
        private MatchCollection matches;
        private int stringIdx = 0;
        private Match match;

        protected virtual void Awake() 
        {
            if(myText.isNull()) {
                myText = GetComponent<Text>();
            }
        }
			
        /// <summary>
        /// findScope runs before the template is parsed because each placeholder watcher is
        /// attached to myScope.
        /// </summary>
        protected override void Start() {
            findScope();
            if( myText != null && !string.IsNullOrEmpty(myText.text)) {
                changeTemplate(myText.text);
            }
            monitorProperties();
        }

		/// <summary>
		/// After a restart, the recorded watchers are attached to the newly found scope instead of
		/// reparsing the text.
		/// </summary>
		public override void restart() {
			if(shouldRestart) {
				findScope();
                remonitorAllVariable();
				monitorProperties();
				shouldRestart = false;
            }
		}

        protected override void monitorProperties () {
            base.monitorProperties ();
            if(canChangeText) {
                monitorProperty ("text", _changeText ?? (_changeText = x => changeText ((string)x)));
            }
            if(canChangeTemplate) {
                monitorProperty ("template", _changeTemplate ?? (_changeTemplate = x => changeTemplate ((string)x)));
            }
        }

        public void changeTemplate(string temp) {
            // Old watchers are stopped before stopMonitor is cleared; clearing first would leave
            // them attached.
            unmonitorAllVariables();
            stopMonitor.Clear();
            parseVariables(temp);
            writeTemplate();
        }

        private void parseVariables(string rawText) {
            template.Clear();

            matches = vr.Matches( rawText );
            stringIdx = 0;

            // For "HP {hp}/{max}" this yields the pieces "HP ", "", "/", "", with hp watching slot
            // 1 and max watching slot 3. The slots stay blank until values arrive.
            for(int i = 0; i < matches.Count; i++) {
                match = matches[i];
                if(match.Index > stringIdx) {
                    template.Add(rawText.Substring(stringIdx, match.Index - stringIdx));
                }

                var templateIndex = template.Count;
                var variableName = match.Groups[VARIABLE_NAME_GROUP].Value;

                template.Add(string.Empty);

                monitorVariable(variableName, templateIndex);

                stringIdx = match.Index + match.Value.Length;
            }
            if(stringIdx != rawText.Length) {
                template.Add(rawText.Substring(stringIdx));
            }
        }

        private void monitorVariable(string variableName, int templateIndex) {
            Action<object> _changeVariable = x => {
                // A null value is logged and leaves the slot's previous text in place.
                if(x != null) {
                    template[templateIndex] = x.ToString();
                    writeTemplate();
                }
                else {
                    Debug.LogError("Null value passed to Variable: " + variableName, gameObject);
                }
            };
            myScope.monitorProperty(variableName, _changeVariable);
            stopMonitor.Add(new KeyValuePair<string, Action<object>>(variableName, _changeVariable));
        }

        private void remonitorAllVariable() {
            foreach(var kvp in stopMonitor ) {
                myScope.monitorProperty(kvp.Key, kvp.Value);
            }
        }

        private void unmonitorAllVariables() {
            if(stopMonitor.Count > 0) {
                for(int i = 0; i < stopMonitor.Count; i++) {
                    myScope.stopMonitoring(stopMonitor[i].Key, stopMonitor[i].Value);
                }
            }
        }

        protected override void unmonitorAllProperties() {
            // Placeholder watchers are stopped as well as the base properties.
            unmonitorAllVariables();
            base.unmonitorAllProperties();
        }

        private void writeTemplate() {
            // An empty template list writes nothing, so the previous text stays.
            if(template.Count > 0) {
                var sb = StringBuilderPool.pop();
                for(int i = 0; i < template.Count; i++) {
                    sb.Append(template[i]);
                }
                setText(sb.ToString());
                // The builder goes back to the pool only after ToString has copied its contents.
                StringBuilderPool.push(sb);
            }
        }

        protected virtual void changeText(string text) {
            setText(text);
        }

        private void setText(string text) {
            if(myText != null) {
                myText.text = text;
            }
            else {
                LogUtil.logError("Text is null at GameObject: " + gameObject.name, gameObject);
            }
        }

    }
}
