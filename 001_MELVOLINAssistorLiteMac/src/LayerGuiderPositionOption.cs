/*
 * Window type registered with the Objective-C runtime as LayerGuiderPositionOption, so a nib can
 * create it through either constructor; both constructors call Initialize, which, like
 * ReleaseDesignerOutlets, has an empty body.
 */
using System;
using MonoMac.AppKit;
using MonoMac.Foundation;

using MELVOLIN.Assistor.Lite.Mac;

namespace MELVOLIN.Assistor.Lite.Mac {
	/// <summary>
	/// 辅助线位置选项框。
	/// </summary>
	[Register("LayerGuiderPositionOption")] 
	public class LayerGuiderPositionOption : NSWindow {	

		#region Constructors
        public LayerGuiderPositionOption (IntPtr handle) : base(handle)
		{
            //设置初始化参数
			Initialize();
        }
		
		[Export ("initWithCoder:")]
		public LayerGuiderPositionOption (NSCoder coder) : base(coder)
		{     
            //设置初始化参数
			Initialize();
        }
        #endregion

        private void Initialize()
        {
        
        
        }

        private void ReleaseDesignerOutlets()
        {
        }
	}
}
