/*
 * Serial line settings: the System.IO.Ports parity is read-only, and the three control flags can
 * be set.
 */
using System.IO.Ports;

namespace telverio.helper.Printers.SerialPort {
    public interface ISerialPortSettings {
        Parity Parity { get; }
        bool DtrEnable { get; set; }
        bool RtsEnable { get; set; }
        bool XOnOffEnable { get; set; }
    }
}
