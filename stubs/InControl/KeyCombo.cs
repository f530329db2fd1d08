// Stand-in for InControl's KeyCombo: keys that count as pressed while all of them are held.
using System;
using System.Linq;

namespace InControl
{
    /// <summary>
    /// This stub keeps include keys only; InControl's KeyCombo also has exclude keys, which must be
    /// up for the combo to count as pressed.
    /// </summary>
    public struct KeyCombo : IEquatable<KeyCombo>
    {
        private readonly Key[] includes;

        public KeyCombo(params Key[] keys)
        {
            includes = (keys ?? new Key[0]).Where(k => k != Key.None).Distinct().ToArray();
        }

        public int IncludeCount { get { return includes == null ? 0 : includes.Length; } }

        public Key GetInclude(int index)
        {
            return includes[index];
        }

        public bool IsPressed
        {
            get { return IncludeCount > 0 && includes.All(KeyMap.IsPressed); }
        }

        public bool Equals(KeyCombo other)
        {
            if (IncludeCount != other.IncludeCount)
            {
                return false;
            }
            return IncludeCount == 0 || !includes.Except(other.includes).Any();
        }

        public override bool Equals(object obj)
        {
            return obj is KeyCombo && Equals((KeyCombo)obj);
        }

        public override int GetHashCode()
        {
            return IncludeCount == 0 ? 0 : includes.Aggregate(0, (h, k) => h ^ (1 << ((int)k % 31)));
        }

        public static bool operator ==(KeyCombo a, KeyCombo b) { return a.Equals(b); }
        public static bool operator !=(KeyCombo a, KeyCombo b) { return !a.Equals(b); }

        public override string ToString()
        {
            return IncludeCount == 0 ? "" : string.Join(" + ", includes.Select(k => k.ToString()));
        }
    }
}
