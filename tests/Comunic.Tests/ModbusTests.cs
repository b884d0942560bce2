// Comunic.Modbus as the drivers call it, against the Modbus device stand-in (stubs/ModbusDevice):
// RTU through a socat pty pair, TCP on 127.0.0.1 (ports 15700-15799).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using EasyModbus;
using ModbusDevice;
using Xunit;

namespace Comunic.Tests
{
    /// <summary>
    /// Builds the register tables the devices serve, and polls a read until it gives the expected
    /// value; both the RTU and the TCP tests use these helpers.
    /// </summary>
    static class Registros
    {
        /// <summary>The device's table: the same values high word first (ordem 0) or low word first (ordem 1).</summary>
        public static TabelaRegistros Tabela(int ordem)
        {
            // Registers 1 and 2 hold one-word values, which word order does not touch, so both
            // orders expect 235 and -5.
            var t = new TabelaRegistros();
            t.Define("1=235");
            t.Define("2=-5");
            // Register 30 is written once, outside the loop, so its layout is the same in both
            // orders.
            t.Define("30=i32:70000");   // LeInt32 always reads high word first
            // Each multi-word value is encoded at register 0 of a scratch table, and its words are
            // copied to reg, reg+1 and on in the chosen order. A double ("d:") spans four words;
            // the others span two.
            foreach (var (reg, valor) in new[] { (3, "f:12.5"), (9, "i32:70000"), (20, "i32:-70000"), (801, "d:1234.5") })
            {
                var tmp = new TabelaRegistros();
                tmp.Define("0=" + valor);
                // Example: i32:70000 is 65536 + 4464. With ordem 0, registers 9 and 10 hold 1 and
                // 4464 (high word first). With ordem 1 they hold 4464 and 1.
                var palavras = tmp.Le(0, valor.StartsWith("d:") ? 4 : 2);
                // Reversing the whole array turns a four-word double fully around (w0 w1 w2 w3
                // becomes w3 w2 w1 w0); it does not swap the words within each pair.
                if (ordem == 1) Array.Reverse(palavras);
                for (int i = 0; i < palavras.Length; i++)
                    t.Define($"{reg + i}={palavras[i]}");
            }
            return t;
        }

        /// <summary>
        /// A one-register table with valor at register 1, used where a test only needs to tell two
        /// devices apart (111 against 222).
        /// </summary>
        public static TabelaRegistros Um(int valor)
        {
            var t = new TabelaRegistros();
            t.Define("1=" + valor);
            return t;
        }

        /// <summary>Reads until the expected value comes or the time runs out; returns the last value read.</summary>
        public static int LeAte(Func<int> le, int esperado, int segundos)
        {
            var relogio = Stopwatch.StartNew();
            int v;
            // The value is read at least once. On a match it returns at once; otherwise it retries
            // every 200 ms, and when segundos run out it returns the last value read, so the
            // caller's Assert.Equal shows what actually came back.
            while ((v = le()) != esperado && relogio.Elapsed.TotalSeconds < segundos)
                Thread.Sleep(200);
            return v;
        }
    }

    /// <summary>RTU. The RTU client is static in Comunic: each test opens it anew with new Modbus(porta) + ConectaRTU,
    /// as Usina does, and reads through new Modbus() as the drivers do.</summary>
    public class ModbusRtuTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and the port
        /// paths never clash between tests.
        /// </summary>
        readonly string _pasta = Path.Combine(Path.GetTempPath(), "comunic-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public ModbusRtuTests() => Directory.CreateDirectory(_pasta);

        public void Dispose()
        {
            // Any failure to delete is ignored, so cleanup cannot turn a passing test into a
            // failing one.
            try { Directory.Delete(_pasta, true); } catch (Exception) { }
        }

        string Porta(string nome) => Path.Combine(_pasta, nome);

        /// <summary>
        /// Opens the link through one instance and returns a separate parameterless one, so every
        /// read in the tests goes through an instance that did not open the link itself.
        /// </summary>
        static Modbus Abre(string porta)
        {
            var usina = new Modbus(porta);
            usina.ConectaRTU(9600);
            return new Modbus();
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void Reads_every_type_in_both_word_orders(int ordem)
        {
            // The device is given ids 1 and 2, and the loop expects both ids to answer from the
            // same table.
            using (var disp = new Dispositivo(Registros.Tabela(ordem), 1, 2))
            {
                disp.ServeRtu(Porta("COM1"));
                var m = Abre(Porta("COM1"));
                foreach (byte id in new byte[] { 1, 2 })
                {
                    Assert.Equal(235, m.LeInt(id, 1));
                    Assert.Equal(-5, m.LeInt(id, 2));
                    Assert.Equal(235, m.LeInputInt(id, 1));
                    Assert.Equal(70000, m.LeInt32(id, 30));
                    // The ordem argument must match the word order Tabela used for the table;
                    // LeInt32 takes no order argument.
                    Assert.Equal(70000L, m.LeLong(id, 9, ordem));
                    Assert.Equal(-70000L, m.LeLong(id, 20, ordem));
                    Assert.Equal(12.5f, m.LeFloat(id, 3, ordem));
                    Assert.Equal(1234.5, m.LeDouble(id, 801, ordem));
                }
            }
        }

        [Fact]
        public void MinValue_when_the_device_does_not_answer()
        {
            using (var disp = new Dispositivo(Registros.Tabela(0), 1))
            {
                disp.ServeRtu(Porta("COM1"));
                var m = Abre(Porta("COM1"));
                Assert.Equal(235, m.LeInt(1, 1));

                // unit 7 is not on the bus: each read times out (about 300 ms)
                // (ids are bytes, as in the drivers: an int first argument picks the TCP overload)
                byte ausente = 7, um = 1;
                // Six timed-out reads at about 300 ms each take near 1.8 s. The 6 s bound catches
                // a client that waits much longer on each read.
                var relogio = Stopwatch.StartNew();
                Assert.Equal(int.MinValue, m.LeInt(ausente, 1));
                Assert.Equal(int.MinValue, m.LeInputInt(ausente, 1));
                Assert.Equal(int.MinValue, m.LeInt32(ausente, 30));
                Assert.Equal(long.MinValue, m.LeLong(ausente, 9));
                Assert.Equal(float.MinValue, m.LeFloat(ausente, 3));
                Assert.Equal(double.MinValue, m.LeDouble(ausente, 801));
                Assert.True(relogio.ElapsedMilliseconds < 6 * 1000, "RTU timeouts too long: " + relogio.ElapsedMilliseconds);
                // A double at 65534 spans registers 65534 to 65537, past the last address 65535,
                // so the device sends an exception reply instead of letting the read time out.
                Assert.Equal(double.MinValue, m.LeDouble(um, 65534));   // answered with exception code 2
                Assert.Equal(1234.5, m.LeDouble(um, 801));   // the link is still up after timeouts

                // Once the device stops, reads on the id that worked before also fall back to
                // MinValue.
                disp.Para();
                Assert.Equal(double.MinValue, m.LeDouble(um, 801));
                Assert.Equal(int.MinValue, m.LeInt(um, 1));
            }
        }

        [Fact]
        public void MudaPortaSerial_then_connect_reaches_the_new_device_and_Desconecta_tells_the_truth()
        {
            using (var a = new Dispositivo(Registros.Um(111)))
            using (var b = new Dispositivo(Registros.Um(222)))
            {
                a.ServeRtu(Porta("COM1"));
                b.ServeRtu(Porta("COM2"));
                // Two instances again: usina changes the serial settings and driver only reads,
                // yet driver follows each change that usina makes.
                var usina = new Modbus(Porta("COM1"));
                usina.ConectaRTU(9600);
                var driver = new Modbus();
                Assert.Equal(111, driver.LeInt(1, 1));

                usina.MudaPortaSerial(Porta("COM2"));
                // The new port takes effect only at the next ConectaRTU, and here it opens at a
                // different baud rate.
                usina.ConectaRTU(19200);
                Assert.Equal(222, driver.LeInt(1, 1));

                // Desconecta returns true when it closes a link of a known kind and false for an
                // unknown name. After the RTU link is closed, the driver's reads give MinValue.
                Assert.True(usina.Desconecta("RTU"));
                Assert.Equal(int.MinValue, driver.LeInt(1, 1));
                Assert.False(usina.Desconecta("XYZ"));
                Assert.False(driver.Desconecta("TCP"));   // no TCP client: the failure is caught
            }
        }

        [Fact]
        public void Timer_reconnects_after_the_device_restarts()
        {
            var porta = Porta("COM1");
            Modbus m;
            // Device a was disposed at the end of its block, and b now serves the same port path.
            // The test never calls ConectaRTU again, so getting 222 within 12 s depends on Modbus
            // reconnecting by itself.
            using (var a = new Dispositivo(Registros.Um(111)))
            {
                a.ServeRtu(porta);
                m = Abre(porta);
                Assert.Equal(111, m.LeInt(1, 1));
            }
            using (var b = new Dispositivo(Registros.Um(222)))
            {
                b.ServeRtu(porta);
                Assert.Equal(222, Registros.LeAte(() => m.LeInt(1, 1), 222, 12));
            }
        }
    }

    /// <summary>
    /// The TCP overloads take no unit id. Each test uses its own ports, so listeners from different
    /// tests never clash.
    /// </summary>
    public class ModbusTcpTests
    {
        [Theory]
        [InlineData(0, 15701)]
        [InlineData(1, 15702)]
        public void Reads_every_type_in_both_word_orders(int ordem, int porta)
        {
            using (var disp = new Dispositivo(Registros.Tabela(ordem)))
            {
                disp.ServeTcp(porta);
                var m = new Modbus("127.0.0.1", porta);
                m.ConectaTCP(1000);
                Assert.Equal(235, m.LeInt(1));
                Assert.Equal(-5, m.LeInt(2));
                Assert.Equal(235, m.LeInputInt(1));
                Assert.Equal(70000, m.LeInt32(30));
                Assert.Equal(70000L, m.LeLong(9, ordem));
                Assert.Equal(-70000L, m.LeLong(20, ordem));
                Assert.Equal(12.5f, m.LeFloat(3, ordem));
                Assert.Equal(1234.5, m.LeDouble(801, ordem));
            }
        }

        [Fact]
        public void MinValue_when_the_device_does_not_answer()
        {
            // A device that does not serve unit 1 (the client's): the read times out.
            using (var disp = new Dispositivo(Registros.Um(111), 5))
            {
                // The device is given only id 5, so the client's request goes unanswered and the
                // read returns MinValue.
                disp.ServeTcp(15711);
                var m = new Modbus("127.0.0.1", 15711);
                m.ConectaTCP(1000);
                Assert.Equal(int.MinValue, m.LeInt(1));
            }
            // A device that answers with an exception code (registers past 65535).
            using (var disp = new Dispositivo(Registros.Um(111)))
            {
                disp.ServeTcp(15713);
                var m = new Modbus("127.0.0.1", 15713);
                m.ConectaTCP(1000);
                // As in the RTU test, the four-register double at 65534 runs past 65535. The next
                // read of register 1 shows the connection survived the exception reply.
                Assert.Equal(double.MinValue, m.LeDouble(65534));
                Assert.Equal(111, m.LeInt(1));
            }
            // No device at all on the port.
            var n = new Modbus("127.0.0.1", 15712);
            // Port 15712 has no listener. ConectaTCP does not throw, and each read type then
            // returns the MinValue of its own type.
            n.ConectaTCP(1000);
            Assert.Equal(int.MinValue, n.LeInt(1));
            Assert.Equal(int.MinValue, n.LeInputInt(1));
            Assert.Equal(int.MinValue, n.LeInt32(1));
            Assert.Equal(long.MinValue, n.LeLong(1));
            Assert.Equal(float.MinValue, n.LeFloat(1));
            Assert.Equal(double.MinValue, n.LeDouble(1));
        }

        [Fact]
        public void MudaEnderecoIP_and_MudaPorta_then_connect_reach_the_new_device_and_Desconecta_tells_the_truth()
        {
            using (var a = new Dispositivo(Registros.Um(111)))
            using (var b = new Dispositivo(Registros.Um(222)))
            {
                a.ServeTcp(15721);
                b.ServeTcp(15722);

                var m = new Modbus("", 15721);   // no address: connect is skipped
                m.ConectaTCP(1000);
                Assert.Equal(int.MinValue, m.LeInt(1));
                m.MudaEnderecoIP("127.0.0.1");
                m.ConectaTCP(1000);
                Assert.Equal(111, m.LeInt(1));

                // MudaPorta keeps the address set earlier; only the port changes before the
                // reconnect.
                m.MudaPorta(15722);
                m.ConectaTCP(1000);
                Assert.Equal(222, m.LeInt(1));

                Assert.True(m.Desconecta("TCP"));
                Assert.Equal(int.MinValue, m.LeInt(1));
                Assert.False(m.Desconecta("XYZ"));
            }
        }

        [Fact]
        public void Timer_reconnects_after_the_device_restarts()
        {
            // The instance is created before either device and outlives both. After a closes, b
            // listens on the same port, and the test only keeps reading, for up to 12 s, until the
            // client reconnects on its own.
            var m = new Modbus("127.0.0.1", 15731);
            using (var a = new Dispositivo(Registros.Um(111)))
            {
                a.ServeTcp(15731);
                m.ConectaTCP(1000);
                Assert.Equal(111, m.LeInt(1));
            }
            using (var b = new Dispositivo(Registros.Um(222)))
            {
                b.ServeTcp(15731);
                Assert.Equal(222, Registros.LeAte(() => m.LeInt(1), 222, 12));
            }
        }
    }

    /// <summary>The EasyModbus stand-in's RTU framing against a raw pty peer: a bad CRC or an exception code throws, and the link stays up.</summary>
    public class ModbusClientRtuTests
    {
        [Fact]
        public void Bad_crc_and_exception_code_throw_and_keep_the_link()
        {
            // No device class is used here: socat links two ptys, the client opens one end, and
            // this test answers as the device on the other end.
            var pasta = Path.Combine(Path.GetTempPath(), "easymodbus-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(pasta);
            string porta = Path.Combine(pasta, "COM1"), lado = porta + ".disp";
            // socat creates two linked pseudo-terminals in raw mode with echo off, and places
            // links to them at porta and lado.
            var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={porta} pty,raw,echo=0,link={lado}") { UseShellExecute = false });
            try
            {
                // Waits up to 100 × 50 ms = 5 s for both links to appear before opening either
                // one.
                for (int i = 0; i < 100 && !(File.Exists(porta) && File.Exists(lado)); i++)
                    Thread.Sleep(50);
                var respostas = new[]
                {
                    new byte[] { 1, 3, 2, 0, 42, 0, 0 },   // register 42 with a bad CRC
                    new byte[] { 1, 0x83, 2, 0, 0 },        // exception code 2 (CRC set below)
                    new byte[] { 1, 3, 2, 0, 42, 0, 0 },    // register 42, good CRC
                };
                // respostas[0] keeps its zero CRC bytes; only the other two replies get a correct
                // CRC.
                Crc(respostas[1]);
                Crc(respostas[2]);
                // A buffer size of 1 turns off FileStream buffering, so each reply reaches the pty
                // as soon as it is written.
                var pty = new FileStream(lado, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                // The thread runs in the background so it cannot keep the test process alive. Any
                // read or write error after socat is stopped is swallowed.
                new Thread(() =>
                {
                    try
                    {
                        foreach (var r in respostas)
                        {
                            // A Modbus RTU read-holding-registers request is 8 bytes: unit,
                            // function, two address bytes, two count bytes and two CRC bytes. The
                            // loop keeps reading because one pty read can return fewer bytes.
                            var pedido = new byte[8];
                            for (int n = 0; n < 8;)
                                n += pty.Read(pedido, n, 8 - n);
                            pty.Write(r, 0, r.Length);
                            pty.Flush();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();

                var cliente = new ModbusClient(porta);
                cliente.Connect();
                // The first reply fails the CRC check and the second carries exception code 2.
                // Both throw InvalidDataException, and Connected stays true after them.
                Assert.Throws<InvalidDataException>(() => cliente.ReadHoldingRegisters(0, 1));
                Assert.Throws<InvalidDataException>(() => cliente.ReadHoldingRegisters(0, 1));
                Assert.True(cliente.Connected);
                // The third reply is well formed, so the client still reads a good frame after two
                // bad ones.
                Assert.Equal(new[] { 42 }, cliente.ReadHoldingRegisters(0, 1));
                cliente.Disconnect();
                Assert.False(cliente.Connected);
            }
            finally
            {
                // socat is stopped and waited for before the folder holding its links is deleted.
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(pasta, true);
            }
        }

        /// <summary>
        /// Modbus RTU CRC-16: start at 0xFFFF, XOR each byte in, then shift right eight times,
        /// XORing in 0xA001 whenever the bit shifted out is 1. The CRC covers every byte except the
        /// last two, and the result is stored there, low byte first.
        /// </summary>
        static void Crc(byte[] q)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < q.Length - 2; i++)
            {
                crc ^= q[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            q[q.Length - 2] = (byte)crc;
            q[q.Length - 1] = (byte)(crc >> 8);
        }
    }
}
