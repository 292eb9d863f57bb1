/*
 * Central list of the string keys that name bindable UI properties and callbacks, so the binding
 * side and the code feeding it agree on spelling. No two constants share a value, which keeps the
 * keys from colliding if they are looked up in one table. Because these are const, the text is
 * compiled into each caller, so a changed value only takes effect in recompiled code, and anything
 * that spells a key as literal text would stop matching.
 */
namespace FennoBex.UI
{
	public static class BinderProperty
	{
		/// <summary>
		/// The value here is "enable", distinct from widgetEnabledProperty's "enabled" further
		/// down; the two differ by one letter and are separate keys.
		/// </summary>
		public const string enabledProperty = "enable";
		/// <summary>
		/// The click and hover keys spell out Callback in their values even though the identifiers
		/// use CB.
		/// </summary>
		public const string rightClickCBProperty = "rightClickCallback";
		public const string leftClickCBProperty = "leftClickCallback";
		public const string leftClickUpDownCBProperty = "leftClickUpDownCallback";
		public const string rightClickUpDownCBProperty = "rightClickUpDownCallback";
		public const string buttonDownCBProperty = "buttonDownCallback";
		public const string doubleClickCBProperty = "doubleClickCallback";
		public const string dragClickCBProperty = "dragClickCallback";
		public const string hoverCBProperty = "hoverCallback";
		public const string effectProperty = "effect";
		public const string playTweenProperty = "playTween";
		/// <summary>
		/// The identifier says Finish but the value says tweenEnd, so search by the value when
		/// tracing where this key is used.
		/// </summary>
		public const string tweenFinishCBProperty = "tweenEndCallback";
		public const string isSelectedProperty = "selected";
		public const string scaleProperty = "scale";
		public const string xPositionProperty = "posX";
		public const string yPositionProperty = "posY";
		/// <summary>
		/// posXY is a key of its own, separate from posX and posY.
		/// </summary>
		public const string xyPositionProperty = "posXY";
		public const string worldPositionProperty = "worldPosition";
		public const string zRotationProperty = "rotZ";
		public const string listProperty = "list";
		public const string listPrespawnProperty = "listPrespawn";
		public const string repositionProperty = "reposition";
		public const string stateProperty = "state";
		public const string targetProperty = "target";
		public const string animationStateProperty = "animationState";
		public const string animationEndCallbackProperty = "animationEndCallback";
		public const string componentEnableProperty = "componentEnable";
		public const string hyperlinkProperty = "hyperlink";
		public const string hyperlinkClickCallbackProperty = "hyperlinkClickCallback";
		public const string hyperlinkHoverCallbackProperty = "hyperlinkHoverCallback";
		public const string inputCallbackProperty = "inputCallback";
		public const string inputSelectedCallbackProperty = "inputSelectedCallback";
		public const string inputSubmitCallbackProperty = "inputSubmitCallback";
		public const string textProperty = "text";
		public const string templateProperty = "template";
		public const string gradientProperty = "gradient";
		public const string gradientTopProperty = "gradientTop";
		public const string gradientBottomProperty = "gradientBottom";
		public const string tabContentsProperty = "tabContents";
		public const string buttonContentsProperty = "buttonContents";
		public const string currentTabProperty = "currentTab";
		/// <summary>
		/// Abbreviated to tabChangeCB in the value, unlike most callback keys here, which spell out
		/// Callback.
		/// </summary>
		public const string tabChangeCallbackProperty = "tabChangeCB";
		public const string tabButtonEnableProperty = "tabButtonEnable";
		public const string activeTabProperty = "activeTab";
		public const string playTweenDirectionProperty = "playTweenDirection";
		public const string playTweenResetProperty = "playTweenReset";
		public const string fillPercentProperty = "fillPercent";
		public const string spriteNameProperty = "spriteName";
		public const string spriteProperty = "sprite";
		/// <summary>
		/// The value is the short, generic "current"; maxProperty and minProperty below are
		/// likewise just "max" and "min".
		/// </summary>
		public const string currentValueProperty = "current";
		public const string progressBarStepsProperty = "progressBarSteps";
		public const string progressBarValueChangeCallbackProperty = "progressBarValueChangeCallback";
		public const string maxProperty = "max";
		public const string minProperty = "min";
		/// <summary>
		/// The amount is stored under "countdown", while countdownEnable is a separate key.
		/// </summary>
		public const string countdownAmountProperty = "countdown";
		public const string countdownEnableProperty = "countdownEnable";
		public const string timeUpCallbackProperty = "timeUpCallback";
		public const string timeChangeCallbackProperty = "timeChangeCallback";
		public const string timeFormatterProperty = "timeFormatter";
		public const string heightProperty = "height";
		public const string widthProperty = "width";
		public const string colorProperty = "color";
		public const string alphaProperty = "alpha";
		/// <summary>
		/// Holds "enabled", not to be confused with enabledProperty's "enable" at the top of the
		/// list.
		/// </summary>
		public const string widgetEnabledProperty = "enabled";
		public const string colorMultiplierProperty = "colorMultiplier";
		public const string alphaMultiplierProperty = "alphaMultiplier";
		/// <summary>
		/// The value has no combat prefix: it is only "textType".
		/// </summary>
		public const string combatTextTypeProperty = "textType";
		public const string valueProperty = "value";
		/// <summary>
		/// The counter keys drop the counter prefix in endValue, startValue and completeCallback,
		/// while the duration key keeps it as counterDuration.
		/// </summary>
		public const string counterEndValueProperty = "endValue";
		public const string counterStartValueProperty = "startValue";
		public const string counterCompleteCallbackProperty = "completeCallback";
		public const string counterDurationProperty = "counterDuration";
		public const string texture2dProperty = "texture2d";
		public const string texture2dCallbackProperty = "texture2dCallback";
		/// <summary>
		/// The tiling-scale identifier maps to "mainTextureScale", whereas the mask pair below keep
		/// Tiling in their values.
		/// </summary>
		public const string mainTextureTilingScaleProperty = "mainTextureScale";
		public const string mainTextureOffsetProperty = "mainTextureOffset";
		public const string maskTilingScaleProperty = "maskTilingScale";
		public const string maskTilingOffsetProperty = "maskTilingOffset";
		public const string scrollValueProperty = "scrollValue";
		public const string scrollSizeProperty = "scrollSize";
		public const string scrollAlphaProperty = "scrollAlpha";
		/// <summary>
		/// The offset, size, pointer size and pointer speed keys drop the aaBar prefix in their
		/// values; only the hit key and hit callback keep it.
		/// </summary>
		public const string aaBarOpaqueOffsetProperty = "opaqueOffset";
		public const string aaBarOpaqueSizeProperty = "opaqueSize";
		public const string aaBarPointerSizeProperty = "pointerSize";
		public const string aaBarPointerSpeedProperty = "pointerSpeed";
		public const string aaBarHitProperty = "aaBarHit";
		public const string aaBarHitCallbackProperty = "aaBarHitCallback";
		public const string addPopupProperty = "addPopup";
		public const string clearPopupProperty = "clearPopup";
		public const string toggleProperty = "toggle";
		public const string toggleCallbackProperty = "toggleCallback";
		public const string popupListOptionsProperty = "popupListOptions";
		public const string popupListIndexProperty = "popupListIndex";
		public const string popupListIndexCallbackProperty = "popupListIndexCallback";
		public const string popupListOptionCallbackProperty = "popupListOptionCallback";
		public const string inputSelectedProperty = "inputSelected";
		public const string inputValueProperty = "inputValue";
		public const string rtStudioProperty = "rtStudio";
		/// <summary>
		/// The value is the bare "resource", sharing no prefix with the identifier.
		/// </summary>
		public const string rtResourceProperty = "resource";
		/// <summary>
		/// The identifier mentions RRTStudio but the value is "multipleResource", matching
		/// rtResourceProperty's value rather than rtStudioProperty's.
		/// </summary>
		public const string multipleRRTStudioProperty = "multipleResource";
		/// <summary>
		/// The value is the generic "animation", a key separate from "animationState" above.
		/// </summary>
		public const string rtAnimationProperty = "animation";
		public const string keyBindCallbackProperty = "keyBindCallback";
		public const string keyBindListenProperty = "keyBindListen";
		public const string typewriterLoopProperty = "typewriterLoop";
		public const string typewriterDurationProperty = "typewriterDuration";
		public const string rtElementConfigProperty = "rtElement";
		public const string curveInputProperty = "curveInput";
		public const string curveOutputNameProperty = "curveOutputName";
		public const string cameraSizeProperty = "cameraSize";
		public const string selectCallbackProperty = "selectCallback";
		public const string deselectCallbackProperty = "deselectCallback";
		public const string submitCallbackProperty = "submitCallback";
		public const string selectElementProperty = "selectElement";
		public const string cancelCallbackProperty = "cancelCallback";
		public const string interactableProperty = "interactable";
		/// <summary>
		/// The value is shortened to androidPhyBkCB, while the identifier spells the name out in
		/// full.
		/// </summary>
		public const string androidPhysicalBackCallbackProperty = "androidPhyBkCB";
		/// <summary>
		/// The value is "sliderCallback", without the Value that appears in the identifier.
		/// </summary>
		public const string sliderValueCallbackProperty = "sliderCallback";
	}
}
