/*
 * Text field that validates each edit against an input type and a length range and, when the new
 * text fails, restores the last accepted text or the default. On every change the Changed handler
 * runs CheckInputValue, stores the result as PrevValue, then raises ValueChangeEvent, so listeners
 * only see validated text. Callers set InputType, DefaultValue, MaxLength and MinLength after
 * construction; the defaults accept any text of any length. Mouse presses are also forwarded as
 * MouseDownEvent.
 */
using System;
using System.Text.RegularExpressions;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.ComponentModel;

namespace MELVOLIN.Assistor.Lite.Mac {
	[Register("TextField")]
	public class TextField : NSTextField {
		#region Enumeration

        public enum Formatter
        {
            All,
            Float,
            Int,
            UserDefine
        };
        #endregion

        #region Property

        public Formatter InputType { get; set; }

        public string DefaultValue { get; set; }

        public string PrevValue { get; set; }

        /// <summary>
        /// Pattern used only when InputType is UserDefine; Regex.IsMatch finds it anywhere in the
        /// text unless it is anchored.
        /// </summary>
        public string InputRegex { get; set; }

        public int MaxLength { get; set; }
        public int MinLength { get; set; }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public event EventHandler<NSEventArgs> MouseDownEvent;

        public event EventHandler<EventArgs> ValueChangeEvent;

        #endregion

        #region Constructors
        public TextField (IntPtr handle) : base(handle)
		{
            Initialize();
        }
		
		[Export ("initWithCoder:")]
		public TextField (NSCoder coder) : base(coder)
		{
            Initialize();
        }
        #endregion

        private void Initialize()
        {
            InputType = Formatter.All;
            DefaultValue = string.Empty;

            Changed += (sender, e) =>
                           {
                               CheckInputValue();

                               // Saved after validation, so PrevValue only holds text that was
                               // accepted or restored.
                               PrevValue = StringValue;

                               if (ValueChangeEvent != null)
                               {
                                   ValueChangeEvent(this, e);
                               }
                           };

            InputRegex = string.Empty;
            MaxLength = int.MaxValue;
            MinLength = 0;
        }

        protected void CheckInputValue()
        {
            bool isMatch = false;

            switch (InputType)
            {
                case Formatter.All:
                    {
                        isMatch = true;
                        break;
                    }
                case Formatter.Float:
                    {
                        // Digits with an optional fractional part: 3, 3. and 3.25 pass, .5 and -1
                        // fail; empty text passes only when MinLength is 0.
                        isMatch = Regex.IsMatch(StringValue, "^\\d+(\\.\\d*)?$") || (MinLength == 0 && StringValue.Length == 0);
                        break;
                    }
                case Formatter.Int:
                    {
                        // Digits only; signs, spaces and decimal points fail.
                        isMatch = Regex.IsMatch(StringValue, "^\\d+?$") || (MinLength == 0 && StringValue.Length == 0);
                        break;
                    }
                case Formatter.UserDefine:
                    {
                        isMatch = Regex.IsMatch(StringValue, InputRegex);
                        break;
                    }
            }

            if (!isMatch || StringValue.Length > MaxLength || MinLength > StringValue.Length)
            {
                // Example with MaxLength 4: typing a fifth digit into 1234 restores 1234; invalid
                // input before any accepted value shows DefaultValue with its text selected.
                if (string.IsNullOrEmpty(PrevValue))
                {
                    StringValue = DefaultValue;
                    SelectText(this);
                }
                else
                {
                    StringValue = PrevValue;
                }
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

			if (MouseDownEvent != null)
            {
                MouseDownEvent(this, new NSEventArgs(theEvent));
            }
        }
    }
}
