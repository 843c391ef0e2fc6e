/*
 * Contract for a telemetry log that starts sessions, returning a bool, and accepts raw packet
 * bytes.
 */
namespace UseCase.Boundary.RequestImplementations
{
  public interface ITelemetryLogFile
  {
    void WritePacket(byte[] packet);
    bool StartSession();
  }
}
