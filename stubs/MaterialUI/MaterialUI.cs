// Stand-in for the MaterialUI package (input field validation, app bar, colours, dialogs, toasts).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public interface ITextValidator
    {
        void Init(MaterialInputField materialInputField);
        bool IsTextValid();
    }

    // An input field with a validation message under it, checked whenever its text changes. The validator is
    // the one set through customTextValidator or, failing that, a component on the same object implementing it.
    public class MaterialInputField : MonoBehaviour
    {
        public InputField inputField;
        public Text validationText;
        ITextValidator m_Validator;

        public ITextValidator customTextValidator
        {
            set
            {
                m_Validator = value;
                if (value != null)
                {
                    value.Init(this);
                }
            }
        }

        public bool isTextValid { get; private set; } = true;

        void Start()
        {
            if (m_Validator == null)
            {
                foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
                {
                    if (b is ITextValidator v)
                    {
                        customTextValidator = v;
                        break;
                    }
                }
            }
            inputField.onValueChanged.AddListener(text => ValidateText());
            ValidateText();
        }

        // Runs the validator on the current text; a valid text clears the message.
        public bool ValidateText()
        {
            isTextValid = m_Validator == null || m_Validator.IsTextValid();
            if (isTextValid && validationText != null)
            {
                validationText.text = "";
            }
            return isTextValid;
        }
    }

    public class MaterialAppBar : MonoBehaviour
    {
        public enum ButtonElement { Icon }

        public Graphic panelGraphic;
        public Text titleText;
        public Graphic[] buttonIcons = new Graphic[0];
        public Graphic[] buttonTexts = new Graphic[0];

        public void SetPanelColor(Color color)
        {
            panelGraphic.color = color;
        }

        public void SetButtonsGraphicColors(Color color, ButtonElement element)
        {
            foreach (Graphic g in element == ButtonElement.Icon ? buttonIcons : buttonTexts)
            {
                if (g != null)
                {
                    g.color = color;
                }
            }
        }

        public void SetTitleTextColor(Color color)
        {
            titleText.color = color;
        }
    }

    // Material Design palette colours and its text/icon opacities on light and dark backgrounds.
    public static class MaterialColor
    {
        static readonly int[] s_500 =
        {
            0xF44336, 0xE91E63, 0x9C27B0, 0x673AB7, 0x3F51B5, 0x2196F3, 0x03A9F4, 0x00BCD4, 0x009688, 0x4CAF50,
            0x8BC34A, 0xCDDC39, 0xFFEB3B, 0xFFC107, 0xFF9800, 0xFF5722, 0x795548, 0x9E9E9E, 0x607D8B
        };

        public static Color teal500 => Hex(0x009688);
        public static Color grey800 => Hex(0x424242);
        public static Color iconLight => new Color(1f, 1f, 1f, 1f);
        public static Color iconDark => new Color(0f, 0f, 0f, 0.54f);
        public static Color textLight => new Color(1f, 1f, 1f, 1f);
        public static Color textDark => new Color(0f, 0f, 0f, 0.87f);

        public static Color Random500()
        {
            return Hex(s_500[UnityEngine.Random.Range(0, s_500.Length)]);
        }

        // True when light elements (white text and icons) contrast better with the colour: its
        // perceived brightness (Rec. 601 luma) is below 0.6. Alpha is ignored.
        public static bool LightOrDarkElements(Color color)
        {
            return 0.299f * color.r + 0.587f * color.g + 0.114f * color.b < 0.6f;
        }

        static Color Hex(int rgb)
        {
            return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, 1f);
        }
    }

    public static class ColorExtensions
    {
        public static Color WithAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }

    // An open picker dialog. The host answers it with Affirm (calls back with the chosen value) or Dismiss.
    public class DialogPicker
    {
        public readonly bool isTimePicker;
        public readonly DateTime value;
        public readonly Color accentColor;
        readonly Action<DateTime> m_OnAffirmative;

        public DialogPicker(bool isTimePicker, DateTime value, Action<DateTime> onAffirmative, Color accentColor)
        {
            this.isTimePicker = isTimePicker;
            this.value = value;
            this.accentColor = accentColor;
            m_OnAffirmative = onAffirmative;
        }

        // A time picker keeps the date it opened on and takes the chosen time of day; a date picker takes the chosen date.
        public void Affirm(DateTime chosen)
        {
            Dismiss();
            m_OnAffirmative?.Invoke(isTimePicker ? value.Date + chosen.TimeOfDay : chosen.Date);
        }

        public void Dismiss()
        {
            if (DialogManager.openDialog == this)
            {
                DialogManager.openDialog = null;
            }
        }
    }

    public static class DialogManager
    {
        public static DialogPicker openDialog;

        static DialogManager()
        {
            Engine.OnReset += () => openDialog = null;
        }

        public static DialogPicker ShowTimePicker(DateTime time, Action<DateTime> onAffirmativeClicked, Color accentColor)
        {
            return openDialog = new DialogPicker(true, time, onAffirmativeClicked, accentColor);
        }

        // The day is clamped to the month's length (e.g. 29 February of a common year opens on the 28th).
        public static DialogPicker ShowDatePicker(int year, int month, int day, Action<DateTime> onAffirmativeClicked, Color accentColor)
        {
            year = Mathf.Clamp(year, 1, 9999);
            month = Mathf.Clamp(month, 1, 12);
            day = Mathf.Clamp(day, 1, DateTime.DaysInMonth(year, month));
            return openDialog = new DialogPicker(false, new DateTime(year, month, day), onAffirmativeClicked, accentColor);
        }
    }

    public static class ToastManager
    {
        public static readonly List<string> shownTexts = new List<string>();

        static ToastManager()
        {
            Engine.OnReset += () => shownTexts.Clear();
        }

        public static void Show(string content)
        {
            shownTexts.Add(content);
            Debug.Log("Toast: " + content);
        }
    }
}
