/*
 * Boundary request contract that names a channel to change along with its new DEVID source, ChName
 * name and VSourceId.
 */
using Obderex.Toolbox.Boundary;
using IXInterface.Constants;

namespace UseCase.Boundary.Requests
{
  public interface ISetChannelSourceIdAndNameRequest : IBoundaryRequest
  {
    ChName ChannelToChange { get; set; }

    DEVID NewSourceId { get; set; }

    ChName NewNameId { get; set; }

    VSourceId NewVSourceId { get; set; }
  }
}
