// Stand-in for a Modbus device: the register table it answers function codes 3 and 4 from.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ModbusDevice
{
    /// <summary>
    /// One table of 16-bit registers, read alike by function codes 3 and 4; unset registers read 0.
    /// Values: "reg=valor" with a plain integer (one register, negative = two's complement),
    /// "i32:" (two registers), "f:" float (two) or "d:" double (four), high word first.
    /// </summary>
    public class TabelaRegistros
    {
        readonly Dictionary<int, ushort> _registros = new Dictionary<int, ushort>();

        public void Define(string valor)
        {
            int igual = valor.IndexOf('=');
            if (igual < 1)
                throw new FormatException($"Expected <reg>=<valor>: '{valor}'");
            int reg = int.Parse(valor.Substring(0, igual).Trim(), CultureInfo.InvariantCulture);
            string v = valor.Substring(igual + 1).Trim();
            var inv = CultureInfo.InvariantCulture;
            ushort[] palavras;
            if (v.StartsWith("i32:"))
                palavras = Palavras(unchecked((uint)int.Parse(v.Substring(4), inv)), 2);
            else if (v.StartsWith("f:"))
                palavras = Palavras((uint)BitConverter.ToInt32(BitConverter.GetBytes(float.Parse(v.Substring(2), inv)), 0), 2);
            else if (v.StartsWith("d:"))
                palavras = Palavras((ulong)BitConverter.DoubleToInt64Bits(double.Parse(v.Substring(2), inv)), 4);
            else
            {
                int n = int.Parse(v, inv);
                if (n < short.MinValue || n > ushort.MaxValue)
                    throw new FormatException($"Not a 16-bit value: '{valor}'");
                palavras = new[] { unchecked((ushort)n) };
            }
            if (reg < 0 || reg + palavras.Length > 0x10000)
                throw new FormatException($"Register out of range: '{valor}'");
            lock (_registros)
                for (int i = 0; i < palavras.Length; i++)
                    _registros[reg + i] = palavras[i];
        }

        public void Limpa()
        {
            lock (_registros)
                _registros.Clear();
        }

        public ushort[] Le(int inicio, int quantidade)
        {
            var r = new ushort[quantidade];
            lock (_registros)
                for (int i = 0; i < quantidade; i++)
                    _registros.TryGetValue(inicio + i, out r[i]);
            return r;
        }

        static ushort[] Palavras(ulong valor, int n)
        {
            var p = new ushort[n];
            for (int i = n - 1; i >= 0; i--, valor >>= 16)
                p[i] = (ushort)valor;    // high word first
            return p;
        }
    }
}
