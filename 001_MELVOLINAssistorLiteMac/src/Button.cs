/*
 * Button subclass that, after the base button handling of each mouse press, raises MouseDownEvent
 * with the press wrapped in NSEventArgs, so listeners can react to the press itself and not only
 * to the button's action.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Mac {
	[Register("Button")]
	public class Button : NSButton {
		/// <summary>
        /// 鼠标按下事件
        /// </summary>
        public event EventHandler<NSEventArgs> MouseDownEvent;

		#region Constructors
        public Button (IntPtr handle) : base(handle)
		{
            Initialize();
        }
		
		[Export ("initWithCoder:")]
		public Button (NSCoder coder) : base(coder)
		{
            Initialize();
        }
        #endregion

        private void Initialize()
        {
        
        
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
