/*
 * Checks that Program.SaveShortcuts writes both shortcuts, read back as the Name=value lines
 * WshShortcut.Save writes, and checks PrinterInfo's bar-joined text form.
 */
using System;
using System.IO;
using Xunit;

namespace telverio.helper.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void SaveShortcutsWritesBothShortcutsOnTheDesktop()
        {
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // WshShortcut.Save uses File.WriteAllLines, which fails if the desktop folder does not
            // exist for the test user.
            Directory.CreateDirectory(desktop);
            Program.SaveShortcuts("/opt/telverio/telverio.helper.exe");
            var rdp = File.ReadAllLines(desktop + @"\telverio.helper - RDP.lnk");
            var queue = File.ReadAllLines(desktop + @"\telverio.helper - serwer kolejek.lnk");
            Assert.Contains("TargetPath=/opt/telverio/telverio.helper.exe", rdp);
            Assert.Contains("Arguments=/rdp", rdp);
            Assert.Contains("TargetPath=/opt/telverio/telverio.helper.exe", queue);
            Assert.Contains("Arguments=/queue", queue);
        }

        [Fact]
        public void PrinterInfoToStringJoinsItsFieldsAndVatRegistersWithBars()
        {
            var info = new PrinterInfo
            {
                DriverName = "Posnet",
                IsFiscal = true,
                FiscalSymbol = "ABC",
                SerialNumber = "123",
                VatRegisters = new[] { Tuple.Create('A', 23m), Tuple.Create('B', 8.5m) }
            };
            // The true IsFiscal appears as 1, each VAT register as letter=rate, and 8.5m appears
            // as 8, so rates are written with no fraction.
            Assert.Equal("Posnet|1|ABC|123|A=23|B=8", info.ToString());
        }
    }
}
