/*
 * A parallel interface device of the 4212 type that adds an IP address, a TXI type and a TCP flag,
 * and copies them in CopyTo. Setting PortName resolves the port and sets the size from the TXI
 * type before recalculating ranges. The TXI type therefore has to be set before the port name for
 * the size to apply.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TallyConsoleApplication
{
	public class Parallel4212Device : ParallelInterfaceDevice
	{
		private IPAddress _ipAddress;
		private string _txiType;
		private bool _isTCP;

		public Parallel4212Device() : base() 
		{
			_deviceType = ParallelInterfaceDeviceType.PARALLEL_4212;
		}

		/// <summary>
		/// Copies the IP address, the TXI type and the TCP flag.
		/// </summary>
		public override void CopyTo(TableEntry e)
		{
			base.CopyTo (e);
			((Parallel4212Device)e)._ipAddress = _ipAddress;
			((Parallel4212Device)e)._txiType = _txiType;
			((Parallel4212Device)e)._isTCP = _isTCP;
		}

		public override string ParallelIPAddress
		{
			get
			{
				// Reads as null until an address has been set.
				if (_ipAddress != null)
					return _ipAddress.ToString();
				return null;
			}
			set
			{
				_ipAddress = new IPAddress(value);
			}
		}

		public override string Serial 
		{ 
			get { return _serial; } 
      set { _serial = value; }
		}

		public override string ParallelTXIType 
		{ 
			get { return _txiType; } 
			set { _txiType = value; } 
		}

		public override bool IsTCP
		{
			get { return _isTCP; }
			set { _isTCP = value; }
		}

		public override string PortName
		{
			get 
			{
				if (_port != null)
				{
					// The port is looked up again by name on every read, and the lookup's result
					// replaces the cached port, so a port that no longer resolves reads as "".
					_port = PortDeviceList.GetPortDevice(_port.Name, PortDeviceType.PARALLEL_4212);
					if (_port != null)
						return _port.Name;
					else return "";
				}
				else return "";
			}
			set 
			{
				_port = PortDeviceList.GetPortDevice(value, PortDeviceType.PARALLEL_4212);
				// "TXI-48" gives size "48" and "TXI-80" gives "80"; any other type leaves the
				// previous size unchanged.
				if (_txiType == "TXI-48") 
				{
					_size = "48";
				}
				else if (_txiType == "TXI-80")
				{
					_size = "80";
				}
				CalculateRanges();
			}
		}
		
		public override string EntryInfo
		{
			get 
			{ 
				return base.EntryInfo +
					"\r\n" +
					"Serial #: " + Serial + "\r\n" +
          "IP Address: " + ParallelIPAddress + "\r\n" +
          "TXI Type: " + ParallelTXIType + "\r\n" +
          ""; 
			}
		}
	} 
}
