// Stand-in for the engine's CommandBuffer and RenderTargetIdentifier (plain: nothing draws; the buffer
// records the full-screen blits it is given, with the properties they were drawn with, for a reader).
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        private readonly Texture texture;
        private readonly int nameID;

        public RenderTargetIdentifier(Texture tex)
        {
            texture = tex;
            nameID = 0;
        }

        public RenderTargetIdentifier(int nameID)
        {
            texture = null;
            this.nameID = nameID;
        }

        public static implicit operator RenderTargetIdentifier(Texture tex)
        {
            return new RenderTargetIdentifier(tex);
        }

        public static implicit operator RenderTargetIdentifier(int nameID)
        {
            return new RenderTargetIdentifier(nameID);
        }

        public static bool operator ==(RenderTargetIdentifier lhs, RenderTargetIdentifier rhs)
        {
            return (object)lhs.texture == (object)rhs.texture && lhs.nameID == rhs.nameID;
        }

        public static bool operator !=(RenderTargetIdentifier lhs, RenderTargetIdentifier rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            return obj is RenderTargetIdentifier && this == (RenderTargetIdentifier)obj;
        }

        public override int GetHashCode()
        {
            return texture != null ? texture.GetHashCode() : nameID;
        }

        public override string ToString()
        {
            return texture != null ? "Texture " + texture.name : "NameID " + nameID;
        }
    }

    public class CommandBuffer
    {
        /// <summary>One recorded full-screen blit: where from, where to, the shader pass and its properties at the time.</summary>
        public sealed class Blit
        {
            internal Blit(RenderTargetIdentifier source, RenderTargetIdentifier destination, Shader shader, MaterialPropertyBlock properties, int pass)
            {
                this.source = source;
                this.destination = destination;
                this.shader = shader;
                this.properties = properties;
                this.pass = pass;
            }

            public RenderTargetIdentifier source { get; private set; }
            public RenderTargetIdentifier destination { get; private set; }
            public Shader shader { get; private set; }
            public MaterialPropertyBlock properties { get; private set; }
            public int pass { get; private set; }
        }

        internal readonly List<Blit> blits = new List<Blit>();

        public string name { get; set; }

        /// <summary>The blits recorded since the last Clear, in order.</summary>
        public IList<Blit> Blits { get { return blits.AsReadOnly(); } }

        public void Clear()
        {
            blits.Clear();
        }
    }
}
