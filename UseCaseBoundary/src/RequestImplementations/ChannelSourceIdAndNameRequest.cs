/*
 * Plain settable implementation of the set-channel-source request, holding the channel to change
 * plus its new DEVID source, ChName name and VSourceId, beside the success flag and error.
 */
using Obderex.Toolbox.Boundary;
using System;
using IXInterface.Constants;
using UseCase.Boundary.Requests;

namespace UseCase.Boundary.RequestImplementations
{
  public class ChannelSourceIdAndNameRequest : ISetChannelSourceIdAndNameRequest
  {
    public bool DidSucceed { get; set; }

    public ChName ChannelToChange { get; set; }

    public DEVID NewSourceId { get; set; }

    /// <summary>
    /// Same ChName type as ChannelToChange, so the new name is given as a channel name value rather
    /// than as free text.
    /// </summary>
    public ChName NewNameId { get; set; }

    public VSourceId NewVSourceId { get; set; }

    public Exception Error { get; set; }
  }
}
