// Stand-in for Unity's UI controls: Selectable (interactable, selection, automatic navigation by
// position), Button, Toggle, ToggleGroup, Slider, Scrollbar, Dropdown and InputField. They keep their
// state and raise their events as Unity does; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Only two modes exist in this stub; Unity's Selectable also offers SpriteSwap and
        /// Animation transitions.
        /// </summary>
        public enum Transition { None, ColorTint }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                EventSystem es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Only this control's own flag counts in this stub; Unity also returns false when a
        /// CanvasGroup above it blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        protected override void OnEnable() { if (!s_Selectables.Contains(this)) s_Selectables.Add(this); }
        protected override void OnDisable() { s_Selectables.Remove(this); }

        /// <summary>
        /// Navigation here is always automatic. Unity's Selectable first checks its navigation
        /// setting: it follows explicit links, and it returns null when the mode leaves out that
        /// axis or is None.
        /// </summary>
        public virtual Selectable FindSelectableOnLeft() { return FindSelectable(transform.rotation * Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return FindSelectable(transform.rotation * Vector3.right); }
        public virtual Selectable FindSelectableOnUp() { return FindSelectable(transform.rotation * Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return FindSelectable(transform.rotation * Vector3.down); }

        // Unity's automatic navigation: from the edge of this rectangle in that direction, the
        // interactable selectable whose centre scores best (straight ahead and near).
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 localDir = Quaternion.Inverse(transform.rotation) * dir;
            Vector3 pos = transform.TransformPoint(PointOnRectEdge(transform as RectTransform, new Vector2(localDir.x, localDir.y)));
            float maxScore = float.NegativeInfinity;
            Selectable best = null;
            s_Selectables.RemoveAll(s => s == null);
            foreach (Selectable sel in s_Selectables)
            {
                if (sel == this || !sel.IsInteractable() || !sel.isActiveAndEnabled) continue;
                RectTransform rt = sel.transform as RectTransform;
                Vector2 c = rt != null ? rt.rect.center : Vector2.zero;
                Vector3 v = sel.transform.TransformPoint(new Vector3(c.x, c.y, 0f)) - pos;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > maxScore) { maxScore = score; best = sel; }
            }
            return best;
        }

        private static Vector3 PointOnRectEdge(RectTransform rect, Vector2 dir)
        {
            if (rect == null) return Vector3.zero;
            if (dir != Vector2.zero) dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
            Rect r = rect.rect;
            Vector2 p = r.center + Vector2.Scale(r.size, dir * 0.5f);
            return new Vector3(p.x, p.y, 0f);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick ??= new ButtonClickedEvent(); } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        /// <summary>
        /// In this stub only a left click presses the button. Unity's Button also presses on a
        /// submit event sent by the EventSystem.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); }
        protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        // As Unity: turning on switches the group's others off; a toggle of a group that may not be
        // all off stays on.
        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            (onValueChanged ??= new ToggleEvent()).Invoke(m_IsOn);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        /// <summary>
        /// Only a left click flips the toggle here; Unity's Toggle also flips on a submit event.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }
    }

    [DisallowMultipleComponent]
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] private List<Toggle> m_Toggles;

        private List<Toggle> toggles { get { return m_Toggles ??= new List<Toggle>(); } }

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        protected override void Start() { EnsureValidState(); }
        protected override void OnEnable() { EnsureValidState(); }

        public void NotifyToggleOn(Toggle toggle)
        {
            if (toggle == null || !toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }

        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }

        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && toggles.Count != 0)
            {
                toggles[0].isOn = true;
                NotifyToggleOn(toggles[0]);
            }
            Toggle[] on = ActiveToggles().ToArray();
            for (int i = 1; i < on.Length; i++) on[i].isOn = false;
        }

        public bool AnyTogglesOn() { return toggles.Find(t => t.isOn) != null; }

        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged ??= new SliderEvent(); } set { m_OnValueChanged = value; } }

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); } }

        public virtual float value { get { return m_Value; } set { Set(value, true); } }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        // Dragging sets the value from the pointer's place along this slider's rectangle (left to right).
        private void UpdateDrag(PointerEventData eventData)
        {
            RectTransform rt = transform as RectTransform;
            Vector2 local;
            Canvas c = GetComponentInParent<Canvas>();
            if (rt == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, c == null ? null : c.EventCamera, out local)) return;
            Rect r = rt.rect;
            if (r.width > 0f) normalizedValue = Mathf.Clamp01((local.x - r.xMin) / r.width);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            UpdateDrag(eventData);
        }

        /// <summary>
        /// This is empty in this stub; Unity's Slider turns off the drag threshold here, so
        /// dragging starts at once.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
    }

    /// <summary>
    /// This stub's Scrollbar is empty: it has no value, size, number of steps or value event as
    /// Unity's Scrollbar has.
    /// </summary>
    public class Scrollbar : Selectable { }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            public OptionData() { }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        // Unset, the caption is the Text of the "Label" child, as in Unity's default dropdown.
        public Text captionText
        {
            // Unity's getter returns only the assigned field, which is null when unset. Looking
            // the caption up by the child's name is done only by this stub.
            get { return m_CaptionText ??= DefaultChild<Text>(transform, "Label"); }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public List<OptionData> options { get { return m_Options ??= new List<OptionData>(); } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged ??= new DropdownEvent(); } set { m_OnValueChanged = value; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            Text caption = captionText;
            if (caption != null) caption.text = data.text ?? string.Empty;
        }

        // The component T on the named child of Unity's default control layout; on a placeholder
        // (absent prefab) the child and component are made.
        internal static T DefaultChild<T>(Transform parent, string path) where T : Component
        {
            Transform t = parent.Find(path);
            if (t == null) return null;
            T c = t.GetComponent<T>();
            return c == null && t.gameObject.isPlaceholder ? t.gameObject.AddComponent<T>() : c;
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private Text m_TextComponent;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;
        private bool m_AllowInput;
        private bool m_WasCanceled;
        private string m_OriginalText = string.Empty;

        public SubmitEvent onEndEdit { get { return m_OnEndEdit ??= new SubmitEvent(); } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged ??= new OnChangeEvent(); } set { m_OnValueChanged = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); UpdateLabel(); } }

        // Unset, the label is the Text of the "Text" child, as in Unity's default input field.
        public Text textComponent
        {
            // Unity's getter returns only the assigned field, which is null when unset. Looking
            // the label up by the child's name is done only by this stub.
            get { return m_TextComponent ??= Dropdown.DefaultChild<Text>(transform, "Text"); }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard: case ContentType.Autocorrected: case ContentType.Password:
                        m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
                }
                if (value != ContentType.Standard && value != ContentType.Autocorrected && value != ContentType.Custom) m_LineType = LineType.SingleLine;
                UpdateLabel();
            }
        }

        public string text { get { return m_Text; } set { SetText(value); } }

        // As Unity: a single line drops line breaks and tabs, the characters are validated for the
        // content type and cut at characterLimit, and onValueChanged follows any change.
        private void SetText(string value)
        {
            if (m_Text == value) return;
            value = (value ?? string.Empty).Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None)
            {
                string s = string.Empty;
                int n = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                for (int i = 0; i < n; i++) { char c = Validate(s, s.Length, value[i]); if (c != 0) s += c; }
                m_Text = s;
            }
            else m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            onValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                    if (ch == '.' && m_CharacterValidation == CharacterValidation.Decimal && !text.Contains(".")) return ch;
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
                // Name and EmailAddress let every character through here. Unity's Validate filters
                // both kinds and puts capitals on names.
                default:
                    return ch;
            }
        }

        private void UpdateLabel()
        {
            Text label = textComponent;
            if (label != null)
                label.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
        }

        public void ActivateInputField()
        {
            // Typing is enabled at once in this stub. Unity waits until the next update to focus
            // the field, and it refuses to do so without a text component that has a font.
            if (!isActiveAndEnabled || !IsInteractable() || m_AllowInput) return;
            m_AllowInput = true;
            m_WasCanceled = false;
            m_OriginalText = m_Text;
        }

        // Leaving the field ends the edit: onEndEdit gets the text (restored if Escape cancelled it).
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_WasCanceled) text = m_OriginalText;
            onEndEdit.Invoke(m_Text);
        }

        // Typing goes to the focused field: Input.inputString characters, backspace, Enter ends a
        // single-line edit, Escape cancels.
        private void LateUpdate()
        {
            if (!m_AllowInput) return;
            if (Input.GetKeyDown(KeyCode.Escape)) { m_WasCanceled = true; DeactivateInputField(); return; }
            string typed = Input.inputString;
            string s = m_Text;
            foreach (char ch in typed ?? string.Empty)
            {
                if (ch == '\b') { if (s.Length > 0) s = s.Substring(0, s.Length - 1); }
                else if ((ch == '\n' || ch == '\r') && m_LineType != LineType.MultiLineNewline) { text = s; DeactivateInputField(); return; }
                else if (m_CharacterLimit == 0 || s.Length < m_CharacterLimit)
                {
                    char c = m_CharacterValidation == CharacterValidation.None ? ch : Validate(s, s.Length, ch);
                    if (c != 0) s += c;
                }
            }
            text = s;
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) DeactivateInputField();
        }

        public virtual void OnSelect(BaseEventData eventData) { ActivateInputField(); }
        public virtual void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }
    }
}
