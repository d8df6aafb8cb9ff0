/// <summary>
/// The namespace CRecvPacket imports; the game keeps no types of its own in it.
/// </summary>
namespace Definitions
{
}
