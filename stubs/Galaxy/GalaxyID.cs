// Stand-in for the GOG Galaxy GalaxyID (plain: a number that names a user).
namespace Galaxy.Api
{
    public class GalaxyID
    {
        private readonly ulong value;

        public GalaxyID(ulong id)
        {
            value = id;
        }

        public ulong ToUint64()
        {
            return value;
        }

        public override bool Equals(object obj)
        {
            GalaxyID other = obj as GalaxyID;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
