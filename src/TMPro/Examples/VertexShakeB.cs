/*
 * Shakes the characters of a TMP text object by rebuilding its vertices ten times a second in one
 * endless coroutine. On each tick, every visible character's quad is scaled by a random factor
 * about its own center. Each whole line is then turned by a small random angle about the line's
 * center, and the results are uploaded mesh by mesh. The text-changed event only raises a flag,
 * and the coroutine resizes its working buffers to the regenerated meshes on its next tick.
 */
using UnityEngine;
using System.Collections;
using TMPro;


namespace TMPro.Examples
{
	
	public class VertexShakeB : MonoBehaviour
	{
		private TMP_Text m_TextComponent;
		public float AngleMultiplier = 1;
		public float SpeedMultiplier = 1;
		public float CurveScale = 1f;
		private bool hasTextChanged;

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
			// UnSubscribe to event fired when text object has been regenerated.
			TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
		}

		void Start()
		{
			StartCoroutine(AnimateVertexColors());
		}

		void ON_TEXT_CHANGED(Object obj)
		{
			// Events fire for every TMP object in the scene, so only this component's own
			// regeneration triggers a buffer rebuild.
			if (obj == m_TextComponent)
            	hasTextChanged = true;
		}

		/// <summary>
		/// Method to shake the vertex positions of a TMP Text object.
		/// </summary>
		IEnumerator AnimateVertexColors()
		{
			// Forcing the mesh update first fills textInfo before the first tick reads it.
			m_TextComponent.ForceMeshUpdate();
			TMP_TextInfo textInfo = m_TextComponent.textInfo;

			// Starts empty, and the flag below is raised so that the first pass always allocates
			// buffers.
			Vector3[][] copyOfVertices = new Vector3[0][];

			hasTextChanged = true;
            
			while (true)
			{
				// Allocate new vertices
				if (hasTextChanged)
				{
					// The outer array only grows, but each mesh gets a fresh inner array sized to
					// its current vertex count, so vertexIndex values from characterInfo stay in
					// range after the text changes.
					if (copyOfVertices.Length < textInfo.meshInfo.Length)
						copyOfVertices = new Vector3[textInfo.meshInfo.Length][];
					
					for (int i = 0; i < textInfo.meshInfo.Length; i++)
					{
						int length = textInfo.meshInfo[i].vertices.Length; 
						copyOfVertices[i] = new Vector3[length];
					}
						
					hasTextChanged = false;
				}
				
				int characterCount = textInfo.characterCount;
				
				// If No Characters then just yield and wait for some text to be added
				if (characterCount == 0)
				{
					// With no characters it polls every 0.25 seconds instead of shaking.
					yield return new WaitForSeconds(0.25f);
					continue;
				}

				for (int i = 0; i < textInfo.lineCount; i++)
				{
					
					int first_character_index =  textInfo.lineInfo[i].firstCharacterIndex;
					int last_character_index = textInfo.lineInfo[i].lastCharacterIndex;
					// The line center is the midpoint between the first character's bottom-left
					// corner and the last character's top-right corner.
					Vector3 center_char = (textInfo.characterInfo[first_character_index].bottomLeft + textInfo.characterInfo[last_character_index].topRight) / 2;
					// One angle is drawn per line per tick, between -0.25 and 0.25 degrees, so all
					// characters of a line tilt together.
					Quaternion rnd_quaternion = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));
					
					
					
					for (int j = first_character_index; j <= last_character_index; j++)
					{
						// check if character visble
						if (textInfo.characterInfo[j].isVisible == false)
							continue;
                        
						// Source positions come from textInfo.meshInfo, which this loop never
						// writes, so each tick starts again from the laid-out text and the shake
						// does not build up.
						int materialIndex = textInfo.characterInfo[j].materialReferenceIndex;
						int vertexIndex = textInfo.characterInfo[j].vertexIndex;

						// Get the vertices of the mesh used by this text element (character or sprite).
						Vector3[] vertices = textInfo.meshInfo[materialIndex].vertices;

						// Vertices 0 and 2 are opposite corners of the quad, so their midpoint is
						// the character's center; subtracting it makes the scale act around that
						// point.
						Vector3 character_center = (vertices[vertexIndex + 0] + vertices[vertexIndex + 2]) / 2;
						copyOfVertices[materialIndex][vertexIndex + 0] = vertices[vertexIndex + 0] - character_center;
						copyOfVertices[materialIndex][vertexIndex + 1] = vertices[vertexIndex + 1] - character_center;
						copyOfVertices[materialIndex][vertexIndex + 2] = vertices[vertexIndex + 2] - character_center;
						copyOfVertices[materialIndex][vertexIndex + 3] = vertices[vertexIndex + 3] - character_center;

						// For example, a factor of 1.04 moves a corner that sits 10 units from the
						// center out to 10.4 units.
						float random_Scale = Random.Range(0.95f, 1.05f);
                        
						Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * random_Scale);
                        

						copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
						copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
						copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
						copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);
                        
						copyOfVertices[materialIndex][vertexIndex + 0] += character_center;
						copyOfVertices[materialIndex][vertexIndex + 1] += character_center;
						copyOfVertices[materialIndex][vertexIndex + 2] += character_center;
						copyOfVertices[materialIndex][vertexIndex + 3] += character_center;
                        
						// Rebasing onto the line center makes the rotation below pivot about the
						// line rather than about each character.
						copyOfVertices[materialIndex][vertexIndex + 0] -= center_char;
						copyOfVertices[materialIndex][vertexIndex + 1] -= center_char;
						copyOfVertices[materialIndex][vertexIndex + 2] -= center_char;
						copyOfVertices[materialIndex][vertexIndex + 3] -= center_char;
                        
						matrix = Matrix4x4.TRS(Vector3.zero, rnd_quaternion, Vector3.one);
                        
						copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
						copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
						copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
						copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);
						copyOfVertices[materialIndex][vertexIndex + 0] += center_char;
						copyOfVertices[materialIndex][vertexIndex + 1] += center_char;
						copyOfVertices[materialIndex][vertexIndex + 2] += center_char;
						copyOfVertices[materialIndex][vertexIndex + 3] += center_char;
                        
					}
						
				}
				
				// Upload the mesh with the revised information
				for (int i = 0; i < textInfo.meshInfo.Length; i++)
				{
					// Each material has its own mesh, so every one is uploaded on each tick.
					textInfo.meshInfo[i].mesh.vertices = copyOfVertices[i];
					m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
				}

				// This wait sets the shake rate to ten updates per second.
				yield return new WaitForSeconds(0.1f);
			}
		}

	}
}
