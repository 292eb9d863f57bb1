using System;
using System.Collections.Generic;
using System.Linq;
using FennoBex;
using FennoBex.UI;
using SynoRel.observable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Library
{
    /// Panel models bound to views through scopes and binders, on the Unity stand-in.
    public class BindingTests : IDisposable
    {
        /// <summary>
        /// Every model attached in a test, hidden on Dispose.
        /// </summary>
        readonly List<UIPanelElement> shown = new List<UIPanelElement>();

        public BindingTests() { StandInHost.Reset(); }

        public void Dispose()
        {
            foreach (var panel in shown) panel.hidePanel();   // the panel stack is shared with other tests
            StandInHost.Reset();
        }

        /// <summary>
        /// The child's name is what a scope matches against a model key, as "okButton" matches the
        /// element attached under that key; it keeps its local position under the parent.
        /// </summary>
        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        /// A panel view under a fresh name (UIController keeps every name it has seen) with its model attached.
        GameObject Panel(UIPanelElement model)
        {
            var root = new GameObject("panel");
            var scope = root.AddComponent<LandeRia>();
            scope.panelName = "LibraryTestPanel" + Guid.NewGuid().ToString("N");
            UIController.instance.attachUI(scope.panelName, model);
            shown.Add(model);
            return root;
        }

        static void Show(UIPanelElement model)
        {
            // One frame lets the components just added start before the panel is shown.
            StandInHost.Frame();
            model.showPanel();
            StandInHost.Frame();
            StandInHost.Frame();   // rows made by the first frame start in the second
        }

        static PointerEventData Click(PointerEventData.InputButton button, int count = 1)
        {
            // A click count of 2 is how a double click is passed to the binders.
            return new PointerEventData(null) { button = button, clickCount = count };
        }

        [Fact]
        public void ScopesTextsAndButtonsFollowThePanelModel()
        {
            var model = new UIPanelElement();
            var title = new TextElement();
            var ok = new ButtonElement();
            model.attachSubMap(title, "title");
            model.attachSubMap(ok, "okButton");
            var hold = new ButtonElement();
            int holds = 0;
            // The hold button's callback is stored under its key directly and only counts calls.
            hold["buttonDownCallback"] = new OnElementCallback((s, a) => holds++);
            model.attachSubMap(hold, "holdButton");
            // The placeholders are filled from the title element's own keys: best is set now,
            // score only after the panel is shown.
            title.setTemplate("Score {score} of {best}");
            title["best"] = 10;
            ok["text"] = "OK";
            var root = Panel(model);
            var titleText = Child(root, "title", typeof(MonoScope), typeof(Text), typeof(UGUITextBinder)).GetComponent<Text>();
            var button = Child(root, "okButton", typeof(MonoScope), typeof(Selectable), typeof(UGUIButtonBinder));
            var label = Child(button, "label", typeof(Text), typeof(UGUITextBinder)).GetComponent<Text>();
            var binder = button.GetComponent<UGUIButtonBinder>();
            var holdButton = Child(root, "holdButton", typeof(MonoScope), typeof(Selectable), typeof(UGUIHoldButtonBinder));
            var calls = new List<string>();
            ok.setLeftClick(() => calls.Add("left"));
            ok.setRightClick(() => calls.Add("right"));
            ok.setDoubleClick(() => calls.Add("double"));
            ok.setSubmitCallback(() => calls.Add("submit"));
            ok.setSelectCallback(() => calls.Add("select"));

            StandInHost.Frame();
            Assert.False(root.activeSelf);   // a panel starts hidden
            Show(model);
            Assert.True(root.activeSelf);
            // The label has no MonoScope of its own, so it binds to the "text" key of the okButton
            // scope above it.
            Assert.Equal("OK", label.text);
            title["score"] = 3;
            Assert.Equal("Score 3 of 10", titleText.text);
            title["score"] = 3;
            ok["text"] = "Fine";
            Assert.Equal("Fine", label.text);

            // Left with count 1 gives "left" and left with count 2 gives only "double"; right,
            // submit and select follow. The final left click after interactable is turned off is
            // dropped, hence five calls.
            binder.OnPointerClick(Click(PointerEventData.InputButton.Left));
            binder.OnPointerClick(Click(PointerEventData.InputButton.Left, 2));
            binder.OnPointerClick(Click(PointerEventData.InputButton.Right));
            binder.OnSubmit(null);
            binder.OnSelect(null);
            button.GetComponent<Selectable>().interactable = false;
            binder.OnPointerClick(Click(PointerEventData.InputButton.Left));
            Assert.Equal(new[] { "left", "double", "right", "submit", "select" }, calls);
            // The scope resolves the dotted path to the very delegate object stored in the model.
            Assert.Same(ok["leftClickCallback"], root.GetComponent<LandeRia>().getCallback("okButton.leftClickCallback"));

            // Press, one frame held, then release after the button stops being interactable.
            holdButton.GetComponent<UGUIHoldButtonBinder>().OnPointerDown(Click(PointerEventData.InputButton.Left));
            StandInHost.Frame();
            holdButton.GetComponent<Selectable>().interactable = false;
            holdButton.GetComponent<UGUIHoldButtonBinder>().OnPointerUp(Click(PointerEventData.InputButton.Left));
            StandInHost.Frame();
            Assert.Equal(1, holds);   // the release ends the hold though the button is no longer interactable

            // Disabling the element deactivates its view; it is enabled again so hiding the panel
            // still deals with it.
            ok.enabled = false;
            Assert.False(button.activeSelf);
            ok.enabled = true;
            model.hidePanel();
            Assert.False(root.activeSelf);
        }

        /// <summary>
        /// The state names are matched against the names of the status view's children.
        /// </summary>
        enum Status { Idle, Busy, Done }

        [Fact]
        public void ValueWidgetsTwoWays()
        {
            var model = new UIPanelElement();
            var slider = new SliderElement();
            var toggle = new ToggleElement();
            var dropdown = new DropdownElement();
            var input = new ValueInputElement("start");
            var image = new SpriteElement();
            var group = new CanvasGroupElement();
            var status = new StateControl<Status>(Status.Idle);
            // Each element is attached under its key, which the child views below reuse as their
            // names.
            foreach (var kv in new Dictionary<string, MutableMap<string, object>> { { "slider", slider }, { "toggle", toggle },
                { "dropdown", dropdown }, { "input", input }, { "image", image }, { "group", group }, { "status", status } })
                model.attachSubMap(kv.Value, kv.Key);
            // Values are set before any view exists, so the views must take them over when shown.
            slider.setMinMax(0, 10);
            slider.setSliderValue(4);
            toggle.currentValue = true;
            dropdown.setOptions(new List<string> { "a", "b", "c" });
            dropdown.setValue(2);
            var heard = new List<string>();
            // Callbacks are set after the initial values. Only the slider reports its starting
            // value, which is why "slider 4" is the first entry; the toggle's true and the
            // dropdown's 2 are not reported.
            slider.onSliderChanged = v => heard.Add("slider " + v);
            toggle.onToggle = v => heard.Add("toggle " + v);
            dropdown.onOptionChange = v => heard.Add("dropdown " + v);
            input.onValueChange += v => heard.Add("input " + v);
            input.setLeftClick(() => heard.Add("input clicked"));

            var root = Panel(model);
            var sliderGo = Child(root, "slider", typeof(MonoScope), typeof(Slider), typeof(UGUISliderBinder));
            var sliderBinder = sliderGo.GetComponent<UGUISliderBinder>();
            sliderBinder.canChangeMinMax = sliderBinder.canChangeCurrent = true;
            var toggleGo = Child(root, "toggle", typeof(MonoScope), typeof(Toggle), typeof(UGUIToggleBinder));
            toggleGo.GetComponent<UGUIToggleBinder>().canChangeValue = true;
            var dropdownGo = Child(root, "dropdown", typeof(MonoScope), typeof(Dropdown), typeof(UGUIDropdownBinder));
            var dropdownBinder = dropdownGo.GetComponent<UGUIDropdownBinder>();
            dropdownBinder.canChangeOptions = dropdownBinder.canSelectOption = true;
            var inputGo = Child(root, "input", typeof(MonoScope), typeof(InputField), typeof(UGUIInputFieldBinder));
            var imageGo = Child(root, "image", typeof(MonoScope), typeof(Image), typeof(UGUIImageBinder));
            var groupGo = Child(root, "group", typeof(MonoScope), typeof(CanvasGroup), typeof(UGUICanvasGroupBinder));
            var statusGo = Child(root, "status", typeof(MonoScope));
            var idle = Child(statusGo, "Idle");
            // A child named with a comma list stands for each state it lists; the test checks it
            // for Done.
            var busyOrDone = Child(statusGo, "Busy, Done");
            statusGo.AddComponent<UGUIStatefulBinder>();
            Show(model);

            var sliderView = sliderGo.GetComponent<Slider>();
            // The view took both its maximum and its value from the model.
            Assert.Equal(new[] { 10f, 4f }, new[] { sliderView.maxValue, sliderView.value });
            // Each change made on a view below must reach the model callback, in the order
            // asserted after the click.
            sliderView.value = 7;
            Assert.True(toggleGo.GetComponent<Toggle>().isOn);
            toggleGo.GetComponent<Toggle>().isOn = false;
            var dropdownView = dropdownGo.GetComponent<Dropdown>();
            Assert.Equal(new[] { "a", "b", "c" }, dropdownView.options.Select(o => o.text));
            Assert.Equal(2, dropdownView.value);
            dropdownView.value = 0;
            var inputView = inputGo.GetComponent<InputField>();
            Assert.Equal("start", inputView.text);
            inputView.text = "typed";
            inputGo.GetComponent<UGUIInputFieldBinder>().OnPointerClick(Click(PointerEventData.InputButton.Left));
            Assert.Equal(new[] { "slider 4", "slider 7", "toggle False", "dropdown 0", "input typed", "input clicked" }, heard);
            // The element's current value follows the typed text.
            Assert.Equal("typed", input.currentValue);
            // After the monitored properties are reset, view changes still reach the callbacks;
            // Skip(6) passes over the entries heard before.
            sliderBinder.resetMonitorProperties();
            dropdownBinder.resetMonitorProperties();
            sliderView.value = 9;
            dropdownView.value = 1;
            Assert.Equal(new[] { "slider 9", "dropdown 1" }, heard.Skip(6));
            // The view shows only d and e, so new options replace the old ones rather than being
            // appended.
            dropdown.setOptions(new List<string> { "d", "e" });
            Assert.Equal(new[] { "d", "e" }, dropdownView.options.Select(o => o.text));

            // Selecting an element selects its view, which the stub records in Selectable.current.
            slider.selectElement();
            Assert.Same(sliderView, Selectable.current);
            toggle.selectElement();
            Assert.Same(toggleGo.GetComponent<Toggle>(), Selectable.current);
            dropdown.selectElement();
            Assert.Same(dropdownView, Selectable.current);

            var imageView = imageGo.GetComponent<Image>();
            var sprite = new Sprite();
            image.setSprite(sprite);
            image.setColor(new Color(1, 0, 0, 1));
            image.setFillPercent(0.5f);
            Assert.Same(sprite, imageView.sprite);
            Assert.Equal(new Color(1, 0, 0, 1), imageView.color);
            Assert.Equal(0.5f, imageView.fillAmount);
            image.setSpriteByName("combo_2");
            Assert.Equal("combo_2", imageView.sprite.name);
            // A name that finds no sprite leaves the current sprite in place.
            image.setSpriteByName("no such sprite");
            Assert.Equal("combo_2", imageView.sprite.name);

            // Turning the group off clears both interactable and blocksRaycasts on the
            // CanvasGroup.
            group.interactable = false;
            Assert.False(groupGo.GetComponent<CanvasGroup>().interactable || groupGo.GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.True(idle.activeSelf && !busyOrDone.activeSelf);
            status.currentState = Status.Done;
            Assert.True(!idle.activeSelf && busyOrDone.activeSelf);
        }

        /// <summary>
        /// Only active children count, so unused static slots and spare rows are left out; children
        /// are read in transform order.
        /// </summary>
        static List<string> Shown(GameObject list)
        {
            StandInHost.Frame();   // new rows' binders start on a frame
            var texts = new List<string>();
            foreach (Transform row in list.transform)
                if (row.gameObject.activeSelf) texts.Add(row.GetComponent<Text>().text);
            return texts;
        }

        static TextElement Row(string text)
        {
            var row = new TextElement();
            row.setText(text);
            return row;
        }

        [Fact]
        public void ListsShowOneRowPerItemAndFollowTheSequence()
        {
            var model = new UIPanelElement();
            var rows = new UISequence<TextElement>();
            var slots = new UISequence<TextElement>();
            model.attachSubMap(rows, "rows");
            model.attachSubMap(slots, "slots");
            // One sequence feeds both lists, so every change below must show in both.
            var items = new MutableSeq<TextElement>(new[] { Row("a"), Row("b") });
            rows.setSequence(items);
            slots.setSequence(items);

            var root = Panel(model);
            // The row template is kept inactive and outside the panel; rows are made from it.
            var template = new GameObject("row");
            template.SetActive(false);
            template.AddComponent<Text>();
            template.AddComponent<UGUITextBinder>();
            var list = Child(root, "rows", typeof(MonoScope));
            // Unity delays Awake on an inactive object until it is activated, so the template is
            // in place before the list binder starts.
            list.SetActive(false);
            list.AddComponent<UGUIListBinder>().subUITemplate = template;
            list.SetActive(true);
            var statics = Child(root, "slots", typeof(MonoScope));
            // Three fixed slots, filled in order by the static binder.
            for (int i = 0; i < 3; i++) Child(statics, "slot" + i, typeof(Text), typeof(UGUITextBinder));
            statics.AddComponent<UGUIStaticListBinder>();
            Show(model);

            Assert.Equal(new[] { "a", "b" }, Shown(list));
            Assert.Equal(new[] { "a", "b" }, Shown(statics));
            items.insert(1, Row("new"));
            items[0].setText("A");
            Assert.Equal(new[] { "A", "new", "b" }, Shown(list));
            Assert.Equal(new[] { "A", "new", "b" }, Shown(statics));
            items.removeAt(0);
            items[0] = Row("swapped");
            Assert.Equal(new[] { "swapped", "b" }, Shown(list));
            Assert.Equal(new[] { "swapped", "b" }, Shown(statics));
            items.clear();
            items.addRange(new[] { Row("x"), Row("y"), Row("z") });
            Assert.Equal(new[] { "x", "y", "z" }, Shown(list));
            Assert.Equal(new[] { "x", "y", "z" }, Shown(statics));
            items.removeAt(2);
            Assert.Equal(new[] { "x", "y" }, Shown(list));
            Assert.Equal(2, list.transform.childCount);   // a returned row goes back to its pool
            items.bulk(() => { items.add(Row("z")); items.add(Row("w")); items[0] = Row("u"); });
            Assert.Equal(new[] { "u", "y", "z" }, Shown(statics));   // more items than slots: the extra one is not shown
            // Index 3 has no slot, so only the change at index 0 shows.
            items.bulk(() => { items[3] = Row("v"); items[0] = Row("t"); });
            Assert.Equal(new[] { "t", "y", "z" }, Shown(statics));
            var other = new MutableSeq<TextElement>(new[] { Row("other") });
            // Giving the sequence a new list moves the view over to it.
            rows.setSequence(other);
            Assert.Equal(new[] { "other" }, Shown(list));
            // Once the key is cleared, changes to the old list no longer reach the view.
            rows["list"] = null;
            other.add(Row("late"));
            Assert.Empty(Shown(list));
        }

        [Fact]
        public void UIControllerLoadsPanelsAndTheBackButtonActsOnTheTopOne()
        {
            var controller = UIController.instance;
            Assert.True(controller.loadPanel("UI/GenericPopup").isFailure);   // before the root
            controller.loadRoot("UI/UIRoot");
            // A resource path that does not exist fails as well.
            Assert.True(controller.loadPanel("UI/NoSuchPanel").isFailure);
            var lower = new UIPanelElement();
            var upper = new UIPanelElement();
            var backs = new List<string>();
            lower.setPhysicalBackCallback(() => backs.Add("lower"));
            upper.setPhysicalBackCallback(() => backs.Add("upper"));
            var views = new List<GameObject>();
            foreach (var model in new[] { lower, upper }) {
                // Each load makes a new view; its scope gets a fresh name before the model is
                // attached.
                var view = controller.loadPanel("UI/GenericPopup").value;
                var scope = view.GetComponent<LandeRia>();
                scope.panelName = "LibraryBack" + Guid.NewGuid().ToString("N");
                controller.attachUI(scope.panelName, model);
                shown.Add(model);
                views.Add(view);
            }
            // The view carries the last part of the resource path as its name, and both views
            // share one parent.
            Assert.Equal("GenericPopup", views[0].name);
            Assert.Same(views[0].transform.parent, views[1].transform.parent);
            StandInHost.Frame();
            lower.showPanel();
            upper.showPanel();
            StandInHost.Frame();
            // The first Escape reaches only the top panel; after it is hidden, the second reaches
            // the lower one.
            StandInHost.PressKey(KeyCode.Escape);
            StandInHost.Frame();
            upper.hidePanel();
            StandInHost.PressKey(KeyCode.Escape);
            StandInHost.Frame();
            Assert.Equal(new[] { "upper", "lower" }, backs);
            // The back callbacks only record; the lower panel stays shown, so pressing back does
            // not hide a panel by itself.
            Assert.True(views[0].activeSelf && !views[1].activeSelf);
        }

        [Fact]
        public void LocalizedViewsFollowTheLanguage()
        {
            var font = new Font();
            var sprite = new Sprite();
            var model = new UIPanelElement();
            var greeting = new TextElement();
            model.attachSubMap(greeting, "greeting");
            greeting["name"] = "Ann";
            var root = Panel(model);
            // Plain localized text with only a French entry, which carries a font.
            var plain = Child(root, "plain", typeof(Text));
            var text = plain.AddComponent<LocalizedText>();
            text.data = new List<LocalizedText.LocalizationData> {
                new LocalizedText.LocalizationData { language = SystemLanguage.French, text = "Bonjour", font = font } };
            var picture = Child(root, "picture", typeof(Image));
            var localizedSprite = picture.AddComponent<LocalizedSprite>();
            localizedSprite.data = new List<LocalizedSprite.LocalizationData> {
                new LocalizedSprite.LocalizationData { language = SystemLanguage.French, sprite = sprite } };
            // The template for the current language is filled from the greeting element's keys, so
            // a model change refills it.
            var templated = Child(root, "greeting", typeof(MonoScope), typeof(Text), typeof(UGUITextBinder));
            var template = templated.AddComponent<LocalizedTextTemplate>();
            template.data = new List<LocalizedText.LocalizationData> {
                new LocalizedText.LocalizationData { language = SystemLanguage.French, text = "Salut {name}" },
                new LocalizedText.LocalizationData { language = SystemLanguage.English, text = "Hi {name}" } };
            var keyed = Child(root, "message", typeof(MonoScope), typeof(Text));
            var keyedBinder = keyed.AddComponent<LocalizedTextBinder>();
            // The message element's text, "bye", is the key that picks the message; its template
            // is filled from the message's "name".
            keyedBinder.messages = new List<LocalizedTextBinder.MessageData> { new LocalizedTextBinder.MessageData { key = "bye",
                localizations = new List<LocalizedTextBinder.LocalizationData> {
                    new LocalizedTextBinder.LocalizationData { language = SystemLanguage.English, text = "Bye {name}" },
                    new LocalizedTextBinder.LocalizationData { language = SystemLanguage.French, text = "Au revoir {name}", font = font } } } };
            var message = new TextElement();
            message["name"] = "Bob";
            model.attachSubMap(message, "message");
            message.setText("bye");
            Show(model);

            // A language change reaches every localized view at once.
            LocalizationController.instance.setLanguage(SystemLanguage.French);
            Assert.Equal("Bonjour", plain.GetComponent<Text>().text);
            Assert.Same(font, plain.GetComponent<Text>().font);
            Assert.Same(sprite, picture.GetComponent<Image>().sprite);
            Assert.Equal("Salut Ann", templated.GetComponent<Text>().text);
            LocalizationController.instance.setLanguage(SystemLanguage.English);
            Assert.Equal("Hi Ann", templated.GetComponent<Text>().text);
            Assert.Equal("Bye Bob", keyed.GetComponent<Text>().text);
            greeting["name"] = "Cy";
            Assert.Equal("Hi Cy", templated.GetComponent<Text>().text);
            Assert.Equal("Bonjour", plain.GetComponent<Text>().text);   // no English entry: left as it is

            var image = picture.GetComponent<Image>();
            var plainText = plain.GetComponent<Text>();
            var keyedText = keyed.GetComponent<Text>();
            // Values are set by hand before the views are destroyed, so a localizer still reacting
            // to French would overwrite them.
            plainText.text = "gone";
            image.sprite = null;
            // The component references held above are still read after their GameObjects are
            // destroyed.
            foreach (var view in new[] { plain, picture, templated, keyed }) UnityEngine.Object.DestroyImmediate(view);
            LocalizationController.instance.setLanguage(SystemLanguage.French);   // destroyed views no longer follow it
            Assert.Equal("gone", plainText.text);
            Assert.Null(image.sprite);
            // The French message carries a font, so a null font shows the language change no
            // longer reaches the destroyed binder.
            Assert.Null(keyedText.font);
        }
    }
}
