/*
 * Image view that raises MouseDownEvent after the base handling of each mouse press, plus the
 * NSEventArgs type that Button, ImageView and TextField use to pass the pressed NSEvent to their
 * listeners.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Mac {
	[Register("ImageView")]
	public class ImageView : NSImageView {
		/// <summary>
        /// 鼠标按下事件
        /// </summary>
        public event EventHandler<NSEventArgs> MouseDownEvent;

		#region Constructors
        public ImageView (IntPtr handle) : base (handle)
		{
            Initialize();
        }
		
		[Export ("initWithCoder:")]
		public ImageView (NSCoder coder) : base (coder)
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

    /// <summary>
    /// Carries one NSEvent; the setter is private, so the event is fixed once the args are built.
    /// </summary>
    public class NSEventArgs : EventArgs
    {
        #region 属性

        private NSEvent _event;
        public NSEvent Event
        {
            get { return _event; }

            private set { _event = value; }
        }

        #endregion

        public NSEventArgs(NSEvent e)
        {
            this.Event = e;
        }
    }
}
