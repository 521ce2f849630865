using System.Net.Sockets;


namespace Selvotia.Protocols {
    /// <summary>
    /// <speirv>通信を行うコードで便利に使えるクラスです</speirv>
    /// <speirv lang="en">Class that can be conveniently used by the communications code</speirv>
    /// </summary>
    public class CommunicationUtil {
    }
}
