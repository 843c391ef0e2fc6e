/*
 * Exception with a fixed message, for an attempt to re-connect to a protocol.
 */
using System;

namespace IX20App
{
	public class MultipleProtocolPortsAttemptedException : Exception
	{
		public MultipleProtocolPortsAttemptedException() : base("Invalid attempt to re-connect to protocol")
		{
		}
	}
}
