// Stand-in for Unity's UI module (UnityEngine.UI): canvases, texts, images, buttons and the mesh
// effects (Shadow, Outline) with the vertex stream they work on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution;
	}

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic { }

	// Its click calls the method that the scene wires to it.
	public class Button : Behaviour
	{
		public Component onClickTarget;
		public string onClickMethod;
		public string onClickArgument;

		public void Click()
		{
			if (onClickTarget != null) Runner.Send(onClickTarget.gameObject, onClickMethod, onClickArgument, onClickArgument != null, true);
		}
	}

	// Reads a mesh's triangles as a stream of vertices and writes a stream back.
	public class VertexHelper
	{
		List<UIVertex> verts = new List<UIVertex>();

		public VertexHelper(Mesh mesh)
		{
			foreach (int i in mesh.triangles) verts.Add(new UIVertex { position = mesh.vertices[i], color = mesh.colors32[i] });
		}

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			stream.AddRange(verts);
		}

		public void Clear() { verts.Clear(); }

		public void AddUIVertexTriangleStream(List<UIVertex> stream) { verts.AddRange(stream); }

		public void FillMesh(Mesh mesh)
		{
			mesh.vertices = verts.ConvertAll(v => v.position).ToArray();
			mesh.colors32 = verts.ConvertAll(v => v.color).ToArray();
			mesh.triangles = new int[verts.Count];
			for (int i = 0; i < verts.Count; i++) mesh.triangles[i] = i;
		}
	}

	public abstract class BaseMeshEffect : MonoBehaviour
	{
		public bool IsActive() { return isActiveAndEnabled; }
		public abstract void ModifyMesh(Mesh mesh);
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance = new Vector2(1f, -1f);

		// Adds a copy of each vertex from start to end, and turns the original into the shadow:
		// shifted by (x, y) and in the effect colour.
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++) {
				UIVertex vt = verts[i];
				verts.Add(vt);
				vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
				Color32 c = color;
				c.a = (byte)(c.a * verts[i].color.a / 255);
				vt.color = c;
				verts[i] = vt;
			}
		}

		public override void ModifyMesh(Mesh mesh) { }
	}

	public class Outline : Shadow { }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
	}
}

namespace UnityEngine
{
	// Forwards to the platform that was activated (Play Games).
	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active { get; set; }
		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}
}
