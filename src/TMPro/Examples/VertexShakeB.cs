using System.Collections;
using UnityEngine;
using TMPro;
using Random = UnityEngine.Random;

namespace TMPro.Examples
{
    /// <summary>
    /// Every 0.1 s, scales each visible character by a random factor about its own center and tilts
    /// each whole line by a small random angle about the line's center. Results go into separate
    /// buffers, so the source vertices are never changed.
    /// </summary>
    public class VertexShakeB : MonoBehaviour
    {

        private TMP_Text m_TextComponent;
        private bool hasTextChanged;

        public float AngleMultiplier = 1.0f;
        public float SpeedMultiplier = 1.0f;
        public float CurveScale = 1.0f;

        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }


        void OnEnable()
        {
            // Subscribe to event fired when text object has been regenerated.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }

        void OnDisable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }


        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }

        void ON_TEXT_CHANGED(Object obj)
        {
            TMP_Text c = m_TextComponent;
            obj = c;
            if (c)
                hasTextChanged = true;
        }

        /// <summary>
        /// Runs for the lifetime of the component. hasTextChanged is set before the loop so the
        /// buffers are allocated on the first pass.
        /// </summary>
        IEnumerator AnimateVertexColors()
        {
            // Force an update of the mesh to get valid information.
            m_TextComponent.ForceMeshUpdate();


            TMP_TextInfo textInfo = m_TextComponent.textInfo;

            // Starts empty and is only replaced when the text needs more meshes than it has slots
            // for.
            Vector3[][] copyOfVertices = new Vector3[0][];

            hasTextChanged = true;

            // Loop Forever.
            while (true)
            {
                if (hasTextChanged)
                {
                    // Update the copy of the vertices for manipulation.
                    if (copyOfVertices.Length < textInfo.meshInfo.Length)
                    {
                        copyOfVertices = new Vector3[textInfo.meshInfo.Length][];
                    }

                    // Allocate a vertex buffer for each mesh of the text object.
                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        int length = textInfo.meshInfo[i].vertices.Length;
                        // Fresh buffers sized to each mesh, rebuilt on every text change so they
                        // always match the current vertex count.
                        copyOfVertices[i] = new Vector3[length];
                    }

                    hasTextChanged = false;
                }

                int characterCount = textInfo.characterCount;

                // If No Characters then just yield and wait for some text to be added
                if (characterCount == 0)
                {
                    // While there is no text, polls every 0.25 s instead of animating every 0.1 s.
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }




                // Iterate through each line of the source text. 
                int lineCount = textInfo.lineCount;

                for (int i = 0; i < lineCount; i++)
                {
                    int firstCharacterOfLine = textInfo.lineInfo[i].firstCharacterIndex;
                    int lastCharacterOfLine = textInfo.lineInfo[i].lastCharacterIndex;

                    // Compute the center of the line.
                    Vector3 centerOfLine = (textInfo.characterInfo[firstCharacterOfLine].bottomLeft + textInfo.characterInfo[lastCharacterOfLine].topRight) / 2f;
                    // One angle per line per frame, within ±0.25 degrees, so all characters on a
                    // line tilt together.
                    Quaternion angleOffset = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));

                    // Iterate through each character of the line.
                    for (int j = firstCharacterOfLine; j <= lastCharacterOfLine; j++)
                    {


                        TMP_CharacterInfo charInfo = textInfo.characterInfo[j];

                        // Skip characters that are not visible (e.g. space character)
                        if (!charInfo.isVisible)
                            continue;

                        // Get the index of the mesh used by the character.
                        int meshIndex = charInfo.materialReferenceIndex;
                        int vertexIndex = charInfo.vertexIndex;

                        // Get a reference to the vertex data for the mesh used by this character.
                        Vector3[] vertices = textInfo.meshInfo[meshIndex].vertices;

                        // Determine the center point of the character.
                        Vector3 charCenter = (vertices[vertexIndex + 0] + vertices[vertexIndex + 2]) / 2f;

                        // Reads the mesh's untouched vertices each frame, so the scale and tilt
                        // never build up over frames.
                        copyOfVertices[meshIndex][vertexIndex + 0] = vertices[vertexIndex + 0] - charCenter;
                        copyOfVertices[meshIndex][vertexIndex + 1] = vertices[vertexIndex + 1] - charCenter;
                        copyOfVertices[meshIndex][vertexIndex + 2] = vertices[vertexIndex + 2] - charCenter;
                        copyOfVertices[meshIndex][vertexIndex + 3] = vertices[vertexIndex + 3] - charCenter;



                        // ±5%, e.g. 1.05 makes a 20-unit glyph 21 units wide, growing evenly about
                        // its center.
                        float randomScale = Random.Range(0.95f, 1.05f);
                        // Setup the Matrix.
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one * randomScale);

                        copyOfVertices[meshIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 0]);
                        copyOfVertices[meshIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 1]);
                        copyOfVertices[meshIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 2]);
                        copyOfVertices[meshIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 3]);



                        copyOfVertices[meshIndex][vertexIndex + 0] += charCenter; // bottom left
                        copyOfVertices[meshIndex][vertexIndex + 1] += charCenter; // top left
                        copyOfVertices[meshIndex][vertexIndex + 2] += charCenter; // top right
                        copyOfVertices[meshIndex][vertexIndex + 3] += charCenter; // bottom right



                        // move the characters
                        copyOfVertices[meshIndex][vertexIndex + 0] -= centerOfLine;
                        copyOfVertices[meshIndex][vertexIndex + 1] -= centerOfLine;
                        copyOfVertices[meshIndex][vertexIndex + 2] -= centerOfLine;
                        copyOfVertices[meshIndex][vertexIndex + 3] -= centerOfLine;



                        // setup the matrix
                        matrix = Matrix4x4.TRS(Vector3.one, angleOffset, Vector3.one);

                        copyOfVertices[meshIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 0]);
                        copyOfVertices[meshIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 1]);
                        copyOfVertices[meshIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 2]);
                        copyOfVertices[meshIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[meshIndex][vertexIndex + 3]);



                        //move the characters back
                        copyOfVertices[meshIndex][vertexIndex + 0] += centerOfLine;
                        copyOfVertices[meshIndex][vertexIndex + 1] += centerOfLine;
                        copyOfVertices[meshIndex][vertexIndex + 2] += centerOfLine;
                        copyOfVertices[meshIndex][vertexIndex + 3] += centerOfLine;
                    }
                }


                // Push changes into meshes
                for (int i = 0; i < textInfo.meshInfo.Length; i++)
                {
                    // The mesh receives the modified copy, while textInfo keeps the original
                    // layout for the next frame.
                    textInfo.meshInfo[i].mesh.vertices = copyOfVertices[i];
                    m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
                }

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
