using MonoMac.Foundation;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Mac {
	/// <summary>
	/// Represents Assistor Main window controller.
	/// </summary>
	[Register("MainWindowController")]
	public class MainWindowController : NSWindowController {
		#region - Property -
		/// <summary>
		/// Gets or sets whether the windows is to keep on top.
		/// </summary>
		public bool TopMost {
			get { return _topMost; }
			set {
				// ModalPanel level keeps the window above normal app windows; Normal lets it fall
				// behind them.
				Window.Level = value ? NSWindowLevel.ModalPanel : NSWindowLevel.Normal;
				// The field is set only after the window is available, because the Window getter
				// throws if the window is not a MainWindow.
				_topMost = value;
			}
		}
		#region - Private Fields Declaration -
		bool _topMost = false;
		#endregion
		#endregion
		#region - Construct -
		public MainWindowController(System.IntPtr handle) : base(handle) {
			Initialize();
		}

		[Export("initWithCoder:")]
		public MainWindowController(NSCoder coder) : base(coder) {
			Initialize();
		}

		/// <summary>
		/// Loads the nib named MainWindow, which must create a MainWindow for the typed Window
		/// getter to work.
		/// </summary>
		public MainWindowController() : base("MainWindow") {
			Initialize();
		}

		public new MainWindow Window {
			get { return (MainWindow)base.Window; }
		}

		void Initialize() {

		}
		#endregion

		void ReleaseDesignerOutlets() {
		}
	}
}
