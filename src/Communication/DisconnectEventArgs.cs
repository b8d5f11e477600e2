/*
 * Defines an event-argument type that adds no data to EventArgs.
 */
using System;

namespace TallyConsoleApplication.Communication
{
	public class DisconnectEventArgs : EventArgs
	{
		public DisconnectEventArgs()
		{

		}
	}
}
