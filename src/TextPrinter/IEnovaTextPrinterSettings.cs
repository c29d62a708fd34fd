/*
 * Holds a single read-only string setting for the text printer.
 */
namespace telverio.helper.TextPrinter {
    public interface IEnovaTextPrinterSettings {
        string TextPrinter { get; }
    }
}
