// Stand-in for TextMesh Pro (an engine package): texts, and a plain layout of one quad a character and
// one line per '\n' that ForceMeshUpdate writes into textInfo.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public Vector3 bottomLeft;
        public Vector3 topRight;
        public int vertexIndex;
        public int materialReferenceIndex;
    }

    public struct TMP_LineInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public class TMP_Text : Graphic
    {
        public string text = string.Empty;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        // The meshes last uploaded by UpdateGeometry, one per material.
        public readonly List<Mesh> geometry = new List<Mesh>();

        public void ForceMeshUpdate()
        {
            string t = text ?? string.Empty;
            var info = textInfo;
            var vertices = new Vector3[t.Length * 4];
            // Every character counts, '\n' and spaces too, and no rich-text tags are parsed; in
            // TextMesh Pro tags such as <b> give no characters. The arrays here are exactly
            // characterCount long, while TextMesh Pro may allocate longer ones, so loops should
            // stop at characterCount.
            info.characterCount = t.Length;
            info.characterInfo = new TMP_CharacterInfo[t.Length];
            var lines = new List<TMP_LineInfo>();
            int line = 0, column = 0, first = 0;
            for (int i = 0; i < t.Length; i++)
            {
                var bl = new Vector3(column, -line - 1);
                var tr = new Vector3(column + 1, -line);
                info.characterInfo[i] = new TMP_CharacterInfo
                {
                    character = t[i], isVisible = !char.IsWhiteSpace(t[i]), bottomLeft = bl, topRight = tr, vertexIndex = i * 4
                };
                vertices[i * 4] = bl;
                vertices[i * 4 + 1] = new Vector3(bl.x, tr.y);
                vertices[i * 4 + 2] = tr;
                vertices[i * 4 + 3] = new Vector3(tr.x, bl.y);
                column++;
                if (t[i] == '\n' || i == t.Length - 1)
                {
                    lines.Add(new TMP_LineInfo { firstCharacterIndex = first, lastCharacterIndex = i });
                    first = i + 1;
                    line++;
                    column = 0;
                }
            }
            info.lineInfo = lines.ToArray();
            info.lineCount = lines.Count;
            info.meshInfo = new[] { new TMP_MeshInfo { mesh = new Mesh { vertices = (Vector3[])vertices.Clone() }, vertices = vertices } };
            TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
        }

        public void UpdateGeometry(Mesh mesh, int index)
        {
            while (geometry.Count <= index) geometry.Add(null);
            geometry[index] = mesh;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class FastAction<A>
    {
        readonly List<Action<A>> actions = new List<Action<A>>();
        public void Add(Action<A> action) => actions.Add(action);
        public void Remove(Action<A> action) => actions.Remove(action);
        public void Call(A a) { foreach (var x in actions.ToArray()) x(a); }
    }

    public static class TMPro_EventManager
    {
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();
    }
}
