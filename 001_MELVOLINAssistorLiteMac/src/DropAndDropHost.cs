/*
 * Implements an image view that accepts files dropped from the Finder, and publishes the path of
 * the first one whose extension is in an allowed list. DraggingEntered offers a copy whenever the
 * pasteboard carries file names. PerformDragOperation checks the dropped items in order, stores
 * the first match in ResourcePath and raises ResourceChanged. Mouse down, enter and exit are
 * passed to the base view first and then re-raised as managed events.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace MELVOLIN.Assistor.Lite.Mac
{
    [Register("DropAndDropHost")]
    public class DropAndDropHost : NSImageView
    {
        #region Property
        /// <summary>
        /// Extensions include the leading dot because they are compared with Path.GetExtension
        /// output. The comparison ignores case.
        /// </summary>
        public string[] FileFormats { get; set; }
        #endregion

        #region Event
        public event EventHandler<ResourceChangedEventArgs> ResourceChanged;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public DropAndDropHost (IntPtr handle)
            : base(handle)
        {
            Initialize ();
        }
        // Called when created directly from a XIB file
        [MonoMac.Foundation.Export ("initWithCoder:")]
        public DropAndDropHost (NSCoder coder)
            : base(coder)
        {
            Initialize ();
        }

        /// <summary>
        /// Runs from both constructors. Without the registration, the drag callbacks below are
        /// never invoked.
        /// </summary>
        void Initialize()
        {
            FileFormats = new string[] { ".jpg", ".png", ".psd", ".bmp", ".jpeg" };
            RegisterForDraggedTypes(new string[] { "NSFilenamesPboardType" });
            // Stays empty until a drop is accepted.
            ResourcePath = string.Empty;
        }
        #endregion

        #region Instance

        public string ResourcePath { get; private set; }

        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            NSPasteboard pboard = sender.DraggingPasteboard;
            // Only the advertised type is checked here. The extension filter runs later, so a drag
            // of unsupported files still shows the copy cursor.
            bool supportsFiles = Array.IndexOf(pboard.Types, "NSFilenamesPboardType") >= 0;
            if (supportsFiles)
            {
                return NSDragOperation.Copy;
            }
            return NSDragOperation.None;
        }

        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            NSPasteboard pboard = sender.DraggingPasteboard;
            bool supportsFiles = Array.IndexOf(pboard.Types, "NSFilenamesPboardType") >= 0;
            if (supportsFiles)
            {
                var list = pboard.PasteboardItems;
                // The first acceptable item wins and the rest are not examined. For example,
                // dropping a.txt and b.PNG gives ".TXT", which is rejected, then ".PNG", which
                // matches ".png" and is accepted.
                for (int i = 0; i < list.Length; i++)
                {
                    var path = list[i].GetStringForType("public.file-url");
                    string ext = System.IO.Path.GetExtension(path).ToUpper();
                    bool valid = FileFormats.Any( f =>  f.ToUpper().Equals(ext));
                    if (valid)
                    {
                        // LocalPath turns the file URL into a path, percent-escapes such as %20 decoded.
                        ResourcePath = new Uri(path).LocalPath;
                        OnResourceChanged(new Uri(path).LocalPath);
                        return true;
                    }
                }
            }
            // Also reached when no item has an allowed extension, so the drop is refused and
            // ResourcePath keeps its previous value.
            return false;
        }

        /// <summary>
        /// Raises the event only when a handler is attached. The argument carries the local path,
        /// not the URL.
        /// </summary>
        protected void OnResourceChanged(string resourcePath)
        {
            if (ResourceChanged != null)
            {
                ResourceChanged(this, new ResourceChangedEventArgs(resourcePath));
            }
        }

        public event EventHandler<NSEventArgs> MouseDownEvent;
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            if (MouseDownEvent != null)
            {
                MouseDownEvent(this, new NSEventArgs(theEvent));
            }
        }

        public event EventHandler<NSEventArgs> MouseEnterEvent;
        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            if (MouseEnterEvent != null)
            {
                MouseEnterEvent(this, new NSEventArgs(theEvent));
            }
        }

        public event EventHandler<NSEventArgs> MouseExitedEvent;
        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            if (MouseExitedEvent != null)
            {
                MouseExitedEvent(this, new NSEventArgs(theEvent));
            }
        }
        #endregion
    }

    public class ResourceChangedEventArgs:EventArgs
    {
        public string ResourcePath { get; private set; }
        public ResourceChangedEventArgs(string path)
        {
            ResourcePath = path;
        }
    }
}
