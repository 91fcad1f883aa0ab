/*
 * Categories for LogContext.Append. INFO shares Info's value, so the two cannot be told apart once
 * logged.
 */
namespace MELVOLIN.Common.Framework.Service
{
    public enum LogType
    {
        Basic,
        Info,
        INFO = Info,
        System
    }

    public enum LogSubType
    {
        AssistorLoad,
        AssistorExit,
        ToolChanged,
        TOOL,
        Engine,
        Operation
    }
}
