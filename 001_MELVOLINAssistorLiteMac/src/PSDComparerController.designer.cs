namespace MELVOLIN.Assistor.Lite.Mac
{
	using MonoMac.Foundation;
	
	[Register("PSDComparerController")]
	class PSDComparerController
	{
		[Outlet]
		DropAndDropHost LeftPSDView { get; set; }

		[Outlet]
		DropAndDropHost RightPSDView { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton BtnCompare { get; set; }

		[Outlet]
		ImageView LeftRefresh { get; set; }

		[Outlet]
		ImageView RightRefresh { get; set; }

		public PSDComparerController ()
		{
		}
		
		private void ReleaseDesignerOutlets ()
		{
			if (LeftPSDView != null) {
				LeftPSDView.Dispose ();
				LeftPSDView = null;
			}

			if (RightPSDView != null) {
				RightPSDView.Dispose ();
				RightPSDView = null;
			}

			if (BtnCompare != null) {
				BtnCompare.Dispose ();
				BtnCompare = null;
			}

			if (LeftRefresh != null) {
				LeftRefresh.Dispose ();
				LeftRefresh = null;
			}

			if (RightRefresh != null) {
				RightRefresh.Dispose ();
				RightRefresh = null;
			}
		}
	}
}
