// Stand-in for the engine's legacy networking message types (plain: only named as message parameter types).
namespace UnityEngine
{
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
    public enum NetworkConnectionError { NoError = 0 }
    public enum MasterServerEvent { RegistrationFailedGameName = 0 }
    public struct NetworkPlayer { }
    public struct NetworkMessageInfo { }
    public class BitStream { }
}
