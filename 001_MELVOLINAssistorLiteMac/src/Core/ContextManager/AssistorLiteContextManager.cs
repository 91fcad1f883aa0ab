/*
 * Builds the application's contexts in a fixed order: settings from MEF first, because ToolContext
 * reads tool visibility through this manager's Setting inside its own Initialize, then the log,
 * then the tools. Dispose releases only the log's open file writer.
 */
using MELVOLIN.Assistor.Lite.Core.Contexts;
using MELVOLIN.Common.Framework;

namespace MELVOLIN.Assistor.Lite.Core.ContextManager
{
    /// <summary>
    /// The application's context manager: its settings, log and tools.
    /// </summary>
    public class AssistorLiteContextManager : MELVOLIN.Common.Framework.ContextManager
    {
        public ISettingContext Setting { get; private set; }

        public LogContext LogContext { get; private set; }

        public ToolContext Tool { get; private set; }

        public override void Initialize()
        {
            Setting = MEFEnvironment.GetExportedValue<ISettingContext>();
            Setting.Initialize(this);
            LogContext = new LogContext();
            LogContext.Initialize(this);
            Tool = new ToolContext();
            Tool.Initialize(this);
        }

        public override void Dispose()
        {
            // LogContext is still null if Initialize never ran or threw before creating it.
            if (LogContext != null)
            {
                LogContext.Dispose();
            }
        }
    }
}
