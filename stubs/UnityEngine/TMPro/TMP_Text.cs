// Stand-in for the engine's TextMesh Pro text components (plain: nothing is drawn; the text info is
// computed for real from the text: rich text tags stripped, one character per parsed char, the
// non-whitespace ones visible with 4 vertices each on fixed-size cells, lines split at line feeds).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TMPro
{
    /// <summary>
    /// Keeps the text and its settings and builds the text info the way TextMesh Pro's layout would
    /// fill it for a caller, but the font asset is never read, so every size comes from fontSize
    /// alone. SetVerticesDirty and SetLayoutDirty only raise a flag. Reading textInfo,
    /// ForceMeshUpdate, GetTextInfo and LateUpdate then run a generation, which fills the shared
    /// info in place and raises TEXT_CHANGED_EVENT.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224
    }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    [Flags]
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int lineNumber;
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
        public float pointSize;
        public Color32 color;
        public Vector3 bottomLeft;
        public Vector3 topLeft;
        public Vector3 topRight;
        public Vector3 bottomRight;
    }

    public struct TMP_LineInfo
    {
        public int characterCount;
        public int visibleCharacterCount;
        public int spaceCount;
        public int firstCharacterIndex;
        public int firstVisibleCharacterIndex;
        public int lastCharacterIndex;
        public int lastVisibleCharacterIndex;
        public float width;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public int vertexCount;
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spaceCount;
        public int wordCount;
        public int lineCount;
        public int pageCount;
        public int materialCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];

        public TMP_TextInfo()
        {
        }

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
        }
    }

    /// <summary>A list of callbacks called in the order they were added.</summary>
    public class FastAction<A>
    {
        private readonly List<Action<A>> delegates = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            if (!delegates.Contains(rhs))
            {
                delegates.Add(rhs);
            }
        }

        public void Remove(Action<A> rhs)
        {
            delegates.Remove(rhs);
        }

        public void Call(A a)
        {
            foreach (Action<A> d in delegates.ToArray())
            {
                d(a);
            }
        }
    }

    public static class TMPro_EventManager
    {
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();

        public static void ON_TEXT_CHANGED(Object obj)
        {
            TEXT_CHANGED_EVENT.Call(obj);
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected int m_firstVisibleCharacter;

        protected bool m_havePropertiesChanged = true;
        protected TMP_TextInfo m_textInfo;

        #region properties
        public virtual string text
        {
            get { return m_text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_text == v)
                {
                    return;
                }
                m_text = v;
                SetAllDirty();
            }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; SetAllDirty(); } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; SetAllDirty(); } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; SetVerticesDirty(); } }
        public bool richText { get { return m_isRichText; } set { m_isRichText = value; SetAllDirty(); } }
        /// <summary>
        /// The overflow mode is read only by isTextOverflowing. Ellipsis, Truncate, Page and the
        /// other modes never cut or page the text, as they do in TextMesh Pro.
        /// </summary>
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { m_overflowMode = value; SetVerticesDirty(); } }
        /// <summary>
        /// Word wrapping only changes isTextOverflowing here. Lines never wrap at the rect's width,
        /// where TextMesh Pro breaks them between words.
        /// </summary>
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = value; SetAllDirty(); } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; SetVerticesDirty(); } }
        public int firstVisibleCharacter { get { return m_firstVisibleCharacter; } set { m_firstVisibleCharacter = value; SetVerticesDirty(); } }

        public bool havePropertiesChanged
        {
            get { return m_havePropertiesChanged; }
            set
            {
                if (value)
                {
                    SetAllDirty();
                }
                else
                {
                    m_havePropertiesChanged = false;
                }
            }
        }

        /// <summary>The text info of the last generation; generated first when the text or its properties changed.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null || m_havePropertiesChanged)
                {
                    generate(m_text);
                }
                return m_textInfo;
            }
        }

        public float preferredWidth { get { return measure(GetParsedText()).x; } }
        public float preferredHeight { get { return measure(GetParsedText()).y; } }

        public bool isTextOverflowing
        {
            get
            {
                RectTransform rt = rectTransform;
                if (rt == null || m_overflowMode == TextOverflowModes.Overflow)
                {
                    return false;
                }
                Vector2 size = measure(GetParsedText());
                return size.y > rt.rect.height + 0.01f || (!m_enableWordWrapping && size.x > rt.rect.width + 0.01f);
            }
        }
        #endregion

        public override void SetVerticesDirty()
        {
            m_havePropertiesChanged = true;
        }

        public override void SetLayoutDirty()
        {
            m_havePropertiesChanged = true;
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }

        /// <summary>The text without rich text tags.</summary>
        public string GetParsedText()
        {
            return parse(m_text);
        }

        /// <summary>Generates the text info for the given text (the component's text stays as it is).</summary>
        public TMP_TextInfo GetTextInfo(string text)
        {
            string source = text ?? string.Empty;
            generate(source);
            if (source != m_text)
            {
                m_havePropertiesChanged = true;
            }
            return m_textInfo;
        }

        /// <summary>
        /// Unlike TextMesh Pro, which skips an inactive object unless ignoreActiveState is true,
        /// this stub ignores both arguments and generates again on each call.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            generate(m_text);
        }

        public void UpdateVertexData()
        {
            UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }

        /// <summary>Pushes the vertices of the text info into the meshes.</summary>
        public virtual void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
            if (m_textInfo == null || (flags & TMP_VertexDataUpdateFlags.Vertices) == 0)
            {
                return;
            }
            foreach (TMP_MeshInfo info in m_textInfo.meshInfo)
            {
                if (info.mesh != null)
                {
                    info.mesh.vertices = info.vertices;
                }
            }
        }

        /// <summary>
        /// Does nothing in this stub, where TextMesh Pro hands the mesh to the canvas renderer.
        /// </summary>
        public virtual void UpdateGeometry(Mesh mesh, int index)
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_havePropertiesChanged = true;
        }

        /// <summary>As the text is rendered after the frame's updates: regenerated when it changed.</summary>
        protected virtual void LateUpdate()
        {
            if (m_havePropertiesChanged)
            {
                generate(m_text);
            }
        }

        #region generation
        private float advance { get { return m_fontSize * 0.5f; } }
        private float lineHeight { get { return m_fontSize * 1.2f; } }

        /// <summary>
        /// Any tag with at least one character between the brackets is dropped, known or not, and
        /// only br becomes a line feed. TextMesh Pro instead keeps unknown tags as visible text and
        /// applies known ones such as colour. A lone '&lt;' or an empty '&lt;&gt;' stays as text.
        /// </summary>
        private string parse(string source)
        {
            if (!m_isRichText || source.IndexOf('<') < 0)
            {
                return source;
            }
            StringBuilder sb = new StringBuilder(source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                int close = source[i] == '<' ? source.IndexOf('>', i + 1) : -1;
                if (close > i + 1)
                {
                    string tag = source.Substring(i + 1, close - i - 1).Trim().ToLowerInvariant();
                    if (tag == "br")
                    {
                        sb.Append('\n');
                    }
                    i = close;
                    continue;
                }
                sb.Append(source[i]);
            }
            return sb.ToString();
        }

        private Vector2 measure(string parsed)
        {
            if (parsed.Length == 0)
            {
                return Vector2.zero;
            }
            string[] lines = parsed.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * advance, lines.Length * lineHeight);
        }

        /// <summary>Fills the text info in place (its arrays are reused by reference holders) and reports the change.</summary>
        private void generate(string source)
        {
            if (m_textInfo == null)
            {
                m_textInfo = new TMP_TextInfo(this);
            }
            TMP_TextInfo info = m_textInfo;
            string parsed = parse(source);
            Vector2 size = measure(parsed);
            Rect area = rectTransform != null ? rectTransform.rect : new Rect(0f, -size.y, size.x, size.y);
            int h = (int)m_textAlignment & 0xFF;
            int v = (int)m_textAlignment & 0xFF00;
            // Middle and Midline centre the block on the rect, Bottom and Baseline rest its last
            // line on the rect's bottom, and the rest, Capline included, start at the top. For
            // example, two lines at size 10 (height 24) in a rect from -50 to 50, centred, start
            // at 12. TextMesh Pro places baseline, midline and capline by font metrics.
            float top = v == 512 || v == 4096 ? area.center.y + size.y * 0.5f : v == 1024 || v == 2048 ? area.yMin + size.y : area.yMax;

            info.characterCount = parsed.Length;
            info.spaceCount = 0;
            info.wordCount = 0;
            info.pageCount = parsed.Length > 0 ? 1 : 0;
            info.materialCount = 1;
            if (info.characterInfo.Length < parsed.Length)
            {
                info.characterInfo = new TMP_CharacterInfo[parsed.Length];
            }
            List<TMP_LineInfo> lines = new List<TMP_LineInfo>();
            List<Vector3> vertices = new List<Vector3>();
            List<Color32> colors = new List<Color32>();
            Color32 baseColor = color;
            bool inWord = false;
            int start = 0;
            while (start < parsed.Length)
            {
                int end = parsed.IndexOf('\n', start);
                int last = end < 0 ? parsed.Length - 1 : end;
                int contentLength = (end < 0 ? parsed.Length : end) - start;
                float width = contentLength * advance;
                // Only the centre (2) and right (4) bits move a line, so justified, flush and
                // geo-aligned options are placed left here. TextMesh Pro stretches justified and
                // flush lines and centres geo-aligned ones.
                float left = h == 2 ? area.center.x - width * 0.5f : h == 4 ? area.xMax - width : area.xMin;
                float baseLine = top - (lines.Count + 1) * lineHeight;
                TMP_LineInfo line = new TMP_LineInfo { firstCharacterIndex = start, lastCharacterIndex = last, characterCount = last - start + 1, firstVisibleCharacterIndex = -1, lastVisibleCharacterIndex = -1, width = width };
                for (int i = start; i <= last; i++)
                {
                    char c = parsed[i];
                    bool visible = !char.IsWhiteSpace(c);
                    float x = left + (i - start) * advance;
                    TMP_CharacterInfo ci = new TMP_CharacterInfo
                    {
                        character = c,
                        index = i,
                        lineNumber = lines.Count,
                        isVisible = visible,
                        pointSize = m_fontSize,
                        color = baseColor,
                        bottomLeft = new Vector3(x, baseLine, 0f),
                        topLeft = new Vector3(x, baseLine + m_fontSize, 0f),
                        topRight = new Vector3(x + advance, baseLine + m_fontSize, 0f),
                        bottomRight = new Vector3(x + advance, baseLine, 0f)
                    };
                    if (visible)
                    {
                        ci.vertexIndex = vertices.Count;
                        vertices.Add(ci.bottomLeft);
                        vertices.Add(ci.topLeft);
                        vertices.Add(ci.topRight);
                        vertices.Add(ci.bottomRight);
                        Color32 shown = baseColor;
                        if (i < m_firstVisibleCharacter || i >= m_maxVisibleCharacters)
                        {
                            shown.a = 0;
                        }
                        colors.Add(shown);
                        colors.Add(shown);
                        colors.Add(shown);
                        colors.Add(shown);
                        line.visibleCharacterCount++;
                        if (line.firstVisibleCharacterIndex < 0)
                        {
                            line.firstVisibleCharacterIndex = i;
                        }
                        line.lastVisibleCharacterIndex = i;
                        if (!inWord)
                        {
                            info.wordCount++;
                        }
                        inWord = true;
                    }
                    else
                    {
                        if (c == ' ')
                        {
                            info.spaceCount++;
                            line.spaceCount++;
                        }
                        inWord = false;
                    }
                    info.characterInfo[i] = ci;
                }
                lines.Add(line);
                start = last + 1;
            }
            info.lineCount = lines.Count;
            info.lineInfo = lines.ToArray();
            Mesh mesh = info.meshInfo.Length > 0 && info.meshInfo[0].mesh != null ? info.meshInfo[0].mesh : new Mesh();
            if (info.meshInfo.Length != 1)
            {
                info.meshInfo = new TMP_MeshInfo[1];
            }
            info.meshInfo[0].mesh = mesh;
            info.meshInfo[0].vertexCount = vertices.Count;
            info.meshInfo[0].vertices = vertices.ToArray();
            info.meshInfo[0].colors32 = colors.ToArray();
            mesh.vertices = info.meshInfo[0].vertices;
            m_havePropertiesChanged = false;
            TMPro_EventManager.ON_TEXT_CHANGED(this);
        }
        #endregion
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
