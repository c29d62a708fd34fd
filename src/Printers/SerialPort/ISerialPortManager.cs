/*
 * Declares serial port access by raw bytes, which are written as arrays and read one at a time.
 */
namespace telverio.helper.Printers.SerialPort {
    public interface ISerialPortManager {
        void Open();
        void Close();
        void Write(byte[] bytes);
        byte ReadByte();
    }
}
