// Stand-in for the Steamworks result codes (plain: the values the game compares with).
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
    }
}
