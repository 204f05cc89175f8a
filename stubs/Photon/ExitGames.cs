// Stand-in for ExitGames.Client.Photon (Photon's transport layer): the Hashtable, event and send types PUN hands the game.
using System.Collections.Generic;

namespace ExitGames.Client.Photon {
    // A missing key reads as null, as Photon's Hashtable does.
    public class Hashtable : Dictionary<object, object> {
        public new object this[object key] {
            get { return TryGetValue(key, out object v) ? v : null; }
            set { base[key] = value; }
        }
    }

    public class EventData {
        public byte Code;
        public object CustomData;
    }

    public struct SendOptions {
        public bool Reliability;
    }

    public enum ConnectionProtocol { Udp }
}
