/*
 * Shows a modal AppKit alert with the title as its headline and the message as its body; the title
 * defaults to a single space, and the NSAlert is disposed once RunModal returns.
 */
namespace MELVOLIN.Common.Mac
{
    using MonoMac.AppKit;
    using MonoMac.Foundation;

    /// <summary>
    /// アラートを表示するヘルパです。
    /// </summary>
    public static class AlertHelper
    {
        /// <summary>
        /// 指定したメッセージを表示するアラートを表示します。
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="title">The title.</param>
        public static void Show(string message, string title = " ")
        {
            using (var alert = new NSAlert())
            {
                alert.MessageText = title;
                alert.InformativeText = message;
                alert.RunModal();
            }
        }
    }
}
