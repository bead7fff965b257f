/*
 * Outline variant that redraws the text's vertex stream copyCount times, offset around an ellipse
 * of radius effectDistance in the effect color.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/FontOutline")]
	public class FontOutline : Outline {
		
		public int copyCount = 16;

		public override void ModifyMesh(Mesh mesh)
		{
			var verts = new List<UIVertex>();
			if (!IsActive())
				return;
			var vh = new VertexHelper(mesh);
			vh.GetUIVertexStream(verts);
			int start = 0;
			int end = verts.Count;
			for(int i = 0 ; i < copyCount; ++i){
				// Offsets step 360/copyCount degrees starting straight up; with 16 copies, copy 4
				// sits at (effectDistance.x, 0).
				float x = Mathf.Sin(2 * Mathf.PI * i / copyCount) * effectDistance.x;
				float y = Mathf.Cos(2*  Mathf.PI * i / copyCount) * effectDistance.y;
				ApplyShadow(verts, effectColor, start, verts.Count, x, y);
				start = end;
				end = verts.Count;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
			vh.FillMesh(mesh);
		}
	}

}
