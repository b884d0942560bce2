/*
 * Wraps EasyModbus clients to read registers from Modbus devices over a serial RS-485 link (RTU)
 * or over TCP, printing failures to the console instead of throwing them. An instance is built for
 * one transport. The serial constructor sets up the RTU client and the IP constructor sets up the
 * TCP client, and each starts a 5-second timer whose tick reconnects when the link is down. Read
 * methods come in pairs: overloads taking a byte id address an RTU slave, and those without it use
 * the TCP client. Every read returns its type's MinValue when the read fails or is skipped, so
 * callers must test for that sentinel.
 */
using EasyModbus;
using System;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Timers;

using System.Runtime.InteropServices;
using System.Threading;

namespace Comunic
{
    public class Modbus
    {
        /// <summary>
        /// Static, so all instances share one RTU client, and each call of the serial constructor
        /// replaces it for every instance; the TCP client below belongs to each instance.
        /// </summary>
        private static ModbusClient _modbusRTU;
        private ModbusClient _modbusTCP;

        /// <summary>
        /// One reconnect timer per transport; only the one matching the constructor used is
        /// created.
        /// </summary>
        private System.Timers.Timer _timerRTU;
        private System.Timers.Timer _timerTCP;

        /// <summary>
        /// Creates no client and no timer, so the other methods need an instance from one of the
        /// constructors below.
        /// </summary>
        public Modbus() { }

        /// <summary>
        /// Creates the RTU client on the named port but does not open it. The first connection
        /// attempt comes from the timer after 5000 ms unless ConectaRTU is called first, and the
        /// timer keeps retrying whenever the link is down.
        /// </summary>
        public Modbus(string portaSerial)
        {
            _modbusRTU = new ModbusClient(portaSerial);

            _timerRTU = new System.Timers.Timer();
            _timerRTU.Elapsed += new ElapsedEventHandler(timerRTU_Tick);
            _timerRTU.Interval = 5000;
            _timerRTU.Start();
        }

        /// <summary>
        /// Creates the TCP client without connecting. The timer tries ConectaTCP with a 1000
        /// timeout every 5000 ms while the client reports no connection.
        /// </summary>
        public Modbus(string enderecoIP, int porta)
        {
            _modbusTCP = new ModbusClient(enderecoIP, porta);

            _timerTCP = new System.Timers.Timer();
            _timerTCP.Elapsed += new ElapsedEventHandler(timerTCP_Tick);
            _timerTCP.Interval = 5000;
            _timerTCP.Start();
        }

        /// <summary>
        /// The timer's reconnect passes the client's Baudrate back into ConectaRTU, so this value
        /// also sets the rate of later automatic reconnects.
        /// </summary>
        public void MudaBaudrate(int baudrate)
        {
            _modbusRTU.Baudrate = baudrate;
        }

        public void MudaPortaSerial(string portaSerial)
        {
            _modbusRTU.SerialPort = portaSerial;
        }

        public void MudaEnderecoIP(string enderecoIP)
        {
            _modbusTCP.IPAddress = enderecoIP;
        }

        public void MudaPorta(int porta)
        {
            _modbusTCP.Port = porta;
        }

        /// <summary>
        /// Sets the baud rate and no parity, then opens the port. Any exception is only printed, so
        /// the outcome shows only through the client's Connected state.
        /// </summary>
        public void ConectaRTU(int baudrate)
        {
            try
            {
                _modbusRTU.Baudrate = baudrate;
                _modbusRTU.Parity = Parity.None;
                _modbusRTU.Connect();

                if (_modbusRTU.Connected)
                    Console.WriteLine("RS-485 conectado");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Falha na conexão de RS-485");
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Validates the stored address before connecting; the timeout is applied only when a
        /// connection is actually tried.
        /// </summary>
        public void ConectaTCP(int timeoutConexao)
        {
            try
            {
                bool ipValido = true;
                if (!IPAddress.TryParse(_modbusTCP.IPAddress, out _))
                    ipValido = false;

                var fragmentos_ip = _modbusTCP.IPAddress.Split('.');
                if (fragmentos_ip.Length != 4)
                    ipValido = false;

                if (!fragmentos_ip.All(r => Byte.TryParse(r, out _)))
                    ipValido = false;

                // With an invalid address no connection is tried and no failure message prints;
                // the Connected check below simply stays false.
                if (!string.IsNullOrEmpty(_modbusTCP.IPAddress) && ipValido)
                {
                    _modbusTCP.ConnectionTimeout = timeoutConexao;
                    _modbusTCP.Connect();
                }

                if (_modbusTCP.Connected)
                    Console.WriteLine("Equipamento TCP conectado");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Falha na conexão de equipamento TCP");
                Console.WriteLine(ex.Message);
            }
        }

        public bool Desconecta(string tipo)
        {
            // True when the link is closed afterwards.
            bool desconectado = false;
            try
            {
                // Only the exact strings "RTU" and "TCP" act; any other value returns false
                // without touching either client.
                if (tipo == "RTU")
                {
                    _modbusRTU.Disconnect();
                    desconectado = !_modbusRTU.Connected;
                    if (desconectado)
                        Console.WriteLine("RS-485 desconectado");
                }
                else if (tipo == "TCP")
                {
                    _modbusTCP.Disconnect();
                    desconectado = !_modbusTCP.Connected;
                    if (desconectado)
                        Console.WriteLine("Equipamento TCP desconectado");
                }
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
            }

            return desconectado;
        }

        /// <summary>
        /// The id is set on the client before every request, so each call names its own slave. If
        /// the request throws, the preset int.MinValue is returned.
        /// </summary>
        public int LeInputInt(byte id, int reg)
        {
            int[] leitura = new int[1];
            leitura[0] = int.MinValue;

            try
            {
                _modbusRTU.UnitIdentifier = id;
                // The array from the library replaces the preset one, so a successful read returns
                // its first element.
                leitura = _modbusRTU.ReadInputRegisters(reg, 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return leitura[0];
        }

        /// <summary>
        /// The request is sent only when Available(1000) returns true; otherwise int.MinValue comes
        /// back with no message printed.
        /// </summary>
        public int LeInputInt(int reg)
        {
            int[] leitura = new int[1];
            leitura[0] = int.MinValue;

            try
            {
                if (_modbusTCP.Available(1000))
                    leitura = _modbusTCP.ReadInputRegisters(reg, 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return leitura[0];
        }

        /// <summary>
        /// Same flow as the RTU input-register read, but for a holding register.
        /// </summary>
        public int LeInt(byte id, int reg)
        {
            int[] leitura = new int[1];
            leitura[0] = int.MinValue;

            try
            {
                _modbusRTU.UnitIdentifier = id;
                leitura = _modbusRTU.ReadHoldingRegisters(reg, 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return leitura[0];
        }

        /// <summary>
        /// Holding-register read over TCP, gated by Available(1000) like the other TCP reads.
        /// </summary>
        public int LeInt(int reg)
        {
            int[] leitura = new int[1];
            leitura[0] = int.MinValue;

            try
            {
                if (_modbusTCP.Available(1000))
                    leitura = _modbusTCP.ReadHoldingRegisters(reg, 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return leitura[0];
        }

        /// <summary>
        /// Only element 0 of the array is used. For example, registers [0x0001, 0x0002] give 65538.
        /// </summary>
        public int LeInt32(byte id, int reg)
        {
            int[] leitura = new int[1];
            leitura[0] = int.MinValue;

            try
            {
                _modbusRTU.UnitIdentifier = id;
                // Two registers, high word first, make one 32-bit value.
                leitura[0] = ModbusClient.ConvertRegistersToInt(_modbusRTU.ReadHoldingRegisters(reg, 2),
                    ModbusClient.RegisterOrder.HighLow);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return leitura[0];
        }

        /// <summary>
        /// TCP version of the 32-bit read: same register order, same int.MinValue sentinel when the
        /// server is unavailable or the read throws.
        /// </summary>
        public int LeInt32(int reg)
        {
            int[] leitura = new int[1];
            leitura[0] = int.MinValue;

            try
            {
                if (_modbusTCP.Available(1000))
                    leitura[0] = ModbusClient.ConvertRegistersToInt(_modbusTCP.ReadHoldingRegisters(reg, 2),
                        ModbusClient.RegisterOrder.HighLow);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return leitura[0];
        }

        /// <summary>
        /// An ordemReg of 0 selects HighLow and any other value selects LowHigh. For example,
        /// registers [0x0001, 0x0002] give 65538 with HighLow and 131073 with LowHigh.
        /// </summary>
        public long LeLong(byte id, int primeiroReg, int ordemReg = 0)
        {
            long leitura = long.MinValue;

            try
            {
                _modbusRTU.UnitIdentifier = id;
                ModbusClient.RegisterOrder ordemRegistradores;

                if (ordemReg == 0)
                    ordemRegistradores = ModbusClient.RegisterOrder.HighLow;
                else
                    ordemRegistradores = ModbusClient.RegisterOrder.LowHigh;

                // ConvertRegistersToInt yields 32 bits, so apart from the long.MinValue sentinel
                // the result stays within int range.
                leitura = ModbusClient.ConvertRegistersToInt(_modbusRTU.ReadHoldingRegisters(primeiroReg, 2),
                    ordemRegistradores);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return leitura;
        }

        /// <summary>
        /// TCP version of LeLong; the register order is chosen only after Available(1000) succeeds.
        /// </summary>
        public long LeLong(int primeiroReg, int ordemReg = 0)
        {
            long leitura = long.MinValue;

            try
            {
                if (_modbusTCP.Available(1000))
                {
                    ModbusClient.RegisterOrder ordemRegistradores;

                    if (ordemReg == 0)
                        ordemRegistradores = ModbusClient.RegisterOrder.HighLow;
                    else
                        ordemRegistradores = ModbusClient.RegisterOrder.LowHigh;

                    leitura = ModbusClient.ConvertRegistersToInt(_modbusTCP.ReadHoldingRegisters(primeiroReg, 2),
                        ordemRegistradores);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return leitura;
        }

        /// <summary>
        /// The two registers hold the bits of a 32-bit float, ordered by ordemReg as in LeLong;
        /// float.MinValue signals failure.
        /// </summary>
        public float LeFloat(byte id, int primeiroReg, int ordemReg = 0)
        {
            float leitura = float.MinValue;

            try
            {
                _modbusRTU.UnitIdentifier = id;
                ModbusClient.RegisterOrder ordemRegistradores;

                if (ordemReg == 0)
                    ordemRegistradores = ModbusClient.RegisterOrder.HighLow;
                else
                    ordemRegistradores = ModbusClient.RegisterOrder.LowHigh;

                leitura = ModbusClient.ConvertRegistersToFloat(_modbusRTU.ReadHoldingRegisters(primeiroReg, 2),
                    ordemRegistradores);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return leitura;
        }

        /// <summary>
        /// TCP float read; returns float.MinValue when the server is unavailable or the read
        /// throws.
        /// </summary>
        public float LeFloat(int primeiroReg, int ordemReg = 0)
        {
            float leitura = float.MinValue;

            try
            {
                if (_modbusTCP.Available(1000))
                {
                    ModbusClient.RegisterOrder ordemRegistradores;

                    if (ordemReg == 0)
                        ordemRegistradores = ModbusClient.RegisterOrder.HighLow;
                    else
                        ordemRegistradores = ModbusClient.RegisterOrder.LowHigh;

                    leitura = ModbusClient.ConvertRegistersToFloat(_modbusTCP.ReadHoldingRegisters(primeiroReg, 2),
                        ordemRegistradores);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return leitura;
        }

        /// <summary>
        /// Reads four consecutive registers for a 64-bit double, with ordemReg choosing the
        /// register order as in LeLong.
        /// </summary>
        public double LeDouble(byte id, int primeiroReg, int ordemReg = 0)
        {
            double leitura = double.MinValue;

            try
            {
                _modbusRTU.UnitIdentifier = id;
                ModbusClient.RegisterOrder ordemRegistradores;

                if (ordemReg == 0)
                    ordemRegistradores = ModbusClient.RegisterOrder.HighLow;
                else
                    ordemRegistradores = ModbusClient.RegisterOrder.LowHigh;

                leitura = ModbusClient.ConvertRegistersToDouble(_modbusRTU.ReadHoldingRegisters(primeiroReg, 4),
                    ordemRegistradores);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return leitura;
        }

        /// <summary>
        /// TCP double read over four registers; returns double.MinValue when skipped or failed.
        /// </summary>
        public double LeDouble(int primeiroReg, int ordemReg = 0)
        {
            double leitura = double.MinValue;

            try
            {
                if (_modbusTCP.Available(1000))
                {
                    ModbusClient.RegisterOrder ordemRegistradores;

                    if (ordemReg == 0)
                        ordemRegistradores = ModbusClient.RegisterOrder.HighLow;
                    else
                        ordemRegistradores = ModbusClient.RegisterOrder.LowHigh;

                    leitura = ModbusClient.ConvertRegistersToDouble(_modbusTCP.ReadHoldingRegisters(primeiroReg, 4),
                        ordemRegistradores);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return leitura;
        }

        #region Tick dos Timers
        /// <summary>
        /// Fires every 5000 ms and reconnects with the client's current Baudrate, so a rate set
        /// through MudaBaudrate carries over to the retry.
        /// </summary>
        private void timerRTU_Tick(Object sender, EventArgs e)
        {
            if (!_modbusRTU.Connected)
            {
                ConectaRTU(_modbusRTU.Baudrate);
            }
        }

        /// <summary>
        /// Reconnects with a fixed timeout of 1000, whatever timeout the last manual ConectaTCP
        /// call used.
        /// </summary>
        private void timerTCP_Tick(Object sender, EventArgs e)
        {
            if (!_modbusTCP.Connected)
            {
                ConectaTCP(1000);
            }
        }
        #endregion
    }
}
