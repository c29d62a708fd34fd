/*
 * Formats printer details as one pipe-separated line: driver, fiscal flag as 1 or 0, fiscal
 * symbol, serial number, then the VAT registers.
 */
using System;
using System.Linq;
using System.Text;

namespace telverio.helper
{
    public class PrinterInfo
    {
        public string DriverName { get; set; }

        public string SerialNumber { get; set; }

        public string FiscalSymbol { get; set; }

        public bool IsFiscal { get; set; }

        public Tuple<char, decimal>[] VatRegisters { get; set; }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(DriverName + "|");
            builder.Append((IsFiscal ? "1" : "0") + "|");
            builder.Append(FiscalSymbol + "|");
            builder.Append(SerialNumber + "|");
            // Each register is written as letter=rate, and the cast to int truncates the decimal.
            // ('A', 23m) gives "A=23" and ('B', 8.5m) gives "B=8".
            builder.Append(string.Join("|", VatRegisters.Select(tuple => tuple.Item1.ToString() + "=" + (int)tuple.Item2).ToArray()));
            return builder.ToString();
        }
    }
}
