/*
 * Holds a file's bytes and size, plus the success flag and any exception, for IUpdateCpFirmware.
 */
using System;
using UseCase.Boundary.Requests;

namespace AirWare.UI.Requests
{
    internal class UpdateCpFirmwareRequest : IUpdateCpFirmware
    {
		public bool DidSucceed { get; set; }

		public Exception Error { get; set; }
		public byte[] FileContents { get; set; }
		public uint FileSize { get; set; }

	}
}
