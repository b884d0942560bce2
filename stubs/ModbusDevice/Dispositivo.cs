// Stand-in for a Modbus device: answers function codes 3 and 4 from a TabelaRegistros for the
// unit ids given (none given = every id), over Modbus TCP on 127.0.0.1:<porta> and over Modbus
// RTU on a pty pair made by socat (the client opens <porta>, the device serves <porta>.disp).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace ModbusDevice
{
    public class Dispositivo : IDisposable
    {
        readonly TabelaRegistros _tabela;
        readonly HashSet<byte> _ids;
        readonly List<IDisposable> _abertos = new List<IDisposable>();
        readonly List<(Process socat, string porta)> _socats = new List<(Process, string)>();
        volatile bool _parado;

        public Dispositivo(TabelaRegistros tabela, params byte[] ids)
        {
            _tabela = tabela;
            _ids = new HashSet<byte>(ids ?? new byte[0]);
        }

        bool Atende(byte id) => _ids.Count == 0 || _ids.Contains(id);

        // ---- TCP ----

        public void ServeTcp(int porta)
        {
            var ouvinte = new TcpListener(IPAddress.Loopback, porta);
            ouvinte.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            ouvinte.Start();
            Guarda(ouvinte.Server);
            Inicia(() =>
            {
                while (!_parado)
                {
                    Socket cliente;
                    try { cliente = ouvinte.AcceptSocket(); }
                    catch (Exception) { return; }
                    Guarda(cliente);
                    Inicia(() => AtendeTcp(cliente));
                }
            });
        }

        void AtendeTcp(Socket cliente)
        {
            try
            {
                while (!_parado)
                {
                    var cab = Recebe(cliente, 7);
                    if (cab == null) break;
                    // The protocol id in bytes 2 and 3 is not checked and is echoed back as it
                    // came, whereas Modbus TCP defines only 0 as the Modbus protocol.
                    int tamanho = (cab[4] << 8) | cab[5];
                    if (tamanho < 2 || tamanho > 254) break;
                    var pdu = Recebe(cliente, tamanho - 1);
                    if (pdu == null) break;
                    if (_parado || !Atende(cab[6])) continue;
                    var resposta = Responde(pdu);
                    var quadro = new byte[7 + resposta.Length];
                    Array.Copy(cab, quadro, 4);       // transaction and protocol ids
                    quadro[4] = (byte)((resposta.Length + 1) >> 8);
                    quadro[5] = (byte)(resposta.Length + 1);
                    quadro[6] = cab[6];
                    Array.Copy(resposta, 0, quadro, 7, resposta.Length);
                    cliente.Send(quadro);
                }
            }
            catch (Exception) { }
            finally { cliente.Close(); }
        }

        static byte[] Recebe(Socket s, int n)
        {
            var buf = new byte[n];
            for (int lidos = 0; lidos < n;)
            {
                int r = s.Receive(buf, lidos, n - lidos, SocketFlags.None);
                if (r == 0) return null;
                lidos += r;
            }
            return buf;
        }

        // ---- RTU ----

        public void ServeRtu(string porta)
        {
            string lado = porta + ".disp";
            ApagaLink(porta);
            ApagaLink(lado);
            var socat = Process.Start(new ProcessStartInfo("socat",
                $"\"pty,raw,echo=0,link={porta}\" \"pty,raw,echo=0,link={lado}\"") { UseShellExecute = false });
            lock (_socats) _socats.Add((socat, porta));
            var limite = DateTime.UtcNow.AddSeconds(5);
            while (!(File.Exists(porta) && File.Exists(lado)))
            {
                if (socat.HasExited || DateTime.UtcNow > limite)
                    throw new IOException($"socat did not make the pty pair {porta} / {lado}");
                Thread.Sleep(20);
            }
            var pty = new FileStream(lado, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            Guarda(pty);
            Inicia(() => AtendeRtu(pty));
        }

        void AtendeRtu(FileStream pty)
        {
            var quadro = new List<byte>();
            var buf = new byte[512];
            try
            {
                while (!_parado)
                {
                    // A gap of 20 ms ends a frame (the pty has no character timing of its own).
                    if (!Pronto(pty, 20))
                    {
                        // Modbus RTU ends a frame after 3.5 character times of silence, about 4 ms
                        // at 9600 baud (11 bits a character, about 1.15 ms each), so this 20 ms
                        // gap is far longer than a real device waits.
                        if (quadro.Count > 0) TrataRtu(pty, quadro.ToArray());
                        quadro.Clear();
                        continue;
                    }
                    int n = pty.Read(buf, 0, buf.Length);
                    if (n == 0) return;        // socat is gone
                    quadro.AddRange(buf.Take(n));
                    // A whole read request (8 bytes, good CRC) is answered at once.
                    if (quadro.Count == 8 && (quadro[1] == 3 || quadro[1] == 4) && CrcOk(quadro.ToArray()))
                    {
                        // An 8-byte read request with a good CRC is answered at once, without the
                        // silent interval after which Modbus RTU counts a frame as complete.
                        TrataRtu(pty, quadro.ToArray());
                        quadro.Clear();
                    }
                    else if (quadro.Count > 256)
                        quadro.Clear();
                }
            }
            catch (Exception) { }
        }

        void TrataRtu(FileStream pty, byte[] pedido)
        {
            // A frame with a bad CRC, or for another unit, gets no answer, as on a real bus.
            if (_parado || pedido.Length < 4 || !CrcOk(pedido) || !Atende(pedido[0]))
                return;
            var resposta = Responde(pedido.Skip(1).Take(pedido.Length - 3).ToArray());
            var quadro = new byte[resposta.Length + 3];
            quadro[0] = pedido[0];
            Array.Copy(resposta, 0, quadro, 1, resposta.Length);
            ushort crc = Crc16(quadro, quadro.Length - 2);
            quadro[quadro.Length - 2] = (byte)crc;
            quadro[quadro.Length - 1] = (byte)(crc >> 8);
            pty.Write(quadro, 0, quadro.Length);
            pty.Flush();
        }

        static bool CrcOk(byte[] q)
        {
            ushort crc = Crc16(q, q.Length - 2);
            return q[q.Length - 2] == (byte)crc && q[q.Length - 1] == (byte)(crc >> 8);
        }

        static ushort Crc16(byte[] dados, int tamanho)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < tamanho; i++)
            {
                crc ^= dados[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        // ---- the Modbus answer, shared by TCP and RTU ----

        /// <summary>The answer PDU to a request PDU: function codes 3 and 4 read the same table.</summary>
        byte[] Responde(byte[] pdu)
        {
            byte fc = pdu.Length > 0 ? pdu[0] : (byte)0;
            if (fc != 3 && fc != 4)
                return new byte[] { (byte)(fc | 0x80), 1 };        // illegal function
            if (pdu.Length != 5)
                return new byte[] { (byte)(fc | 0x80), 3 };        // illegal data value
            int inicio = (pdu[1] << 8) | pdu[2], quantidade = (pdu[3] << 8) | pdu[4];
            if (quantidade < 1 || quantidade > 125)
                return new byte[] { (byte)(fc | 0x80), 3 };
            if (inicio + quantidade > 0x10000)
                return new byte[] { (byte)(fc | 0x80), 2 };        // illegal data address
            var valores = _tabela.Le(inicio, quantidade);
            var r = new byte[2 + 2 * quantidade];
            r[0] = fc;
            r[1] = (byte)(2 * quantidade);
            for (int i = 0; i < quantidade; i++)
            {
                r[2 + 2 * i] = (byte)(valores[i] >> 8);
                r[3 + 2 * i] = (byte)valores[i];
            }
            return r;
        }

        // ---- stopping ----

        public void Para()
        {
            _parado = true;
            List<(Process socat, string porta)> socats;
            lock (_socats) { socats = _socats.ToList(); _socats.Clear(); }
            foreach (var (socat, porta) in socats)
            {
                try
                {
                    if (!socat.HasExited)
                    {
                        kill(socat.Id, 15);           // SIGTERM: socat removes its links
                        if (!socat.WaitForExit(2000))
                            socat.Kill();
                    }
                    socat.WaitForExit(2000);
                }
                catch (Exception) { }
                ApagaLink(porta);
                ApagaLink(porta + ".disp");
            }
            List<IDisposable> abertos;
            lock (_abertos) { abertos = _abertos.ToList(); _abertos.Clear(); }
            foreach (var a in abertos)
                try { a.Dispose(); } catch (Exception) { }
        }

        public void Dispose() => Para();

        void Guarda(IDisposable d)
        {
            lock (_abertos) _abertos.Add(d);
            if (_parado) Para();
        }

        static void Inicia(ThreadStart t) => new Thread(t) { IsBackground = true }.Start();

        /// <summary>Removes a leftover symbolic link (never a regular file).</summary>
        static void ApagaLink(string caminho)
        {
            try
            {
                if (readlink(caminho, new byte[1], (IntPtr)1).ToInt64() >= 0)
                    File.Delete(caminho);
            }
            catch (Exception) { }
        }

        [DllImport("libc", SetLastError = true)]
        static extern int kill(int pid, int sig);

        [DllImport("libc", SetLastError = true)]
        static extern IntPtr readlink(string path, byte[] buf, IntPtr size);

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd { public int fd; public short events; public short revents; }

        [DllImport("libc", SetLastError = true)]
        static extern int poll([In, Out] PollFd[] fds, UIntPtr nfds, int timeout);

        static bool Pronto(FileStream f, int ms)
        {
            var fds = new[] { new PollFd { fd = f.SafeFileHandle.DangerousGetHandle().ToInt32(), events = 1 } };
            int r = poll(fds, (UIntPtr)1, ms);
            if (r < 0 && Marshal.GetLastWin32Error() != 4)
                throw new IOException("poll failed on the pty");
            return r > 0;
        }
    }
}
