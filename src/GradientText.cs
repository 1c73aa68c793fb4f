using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class GradientText : BaseMeshEffect
{
	public Color topColor = Color.red;
	public Color bottomColor = Color.blue;
	
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
		{
			return;
		}

		UIVertex vertex = new UIVertex();
		
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vertex, i);
			// InverseLerp over 0 to 1 clamps local y into that range. Vertices at or below 0 get
			// bottomColor, those at or above 1 get topColor, and only the span in between blends.
			float normalizedY = Mathf.InverseLerp(0f, 1f, vertex.position.y);

			vertex.color = Color.Lerp(bottomColor, topColor, normalizedY);
			
			vh.SetUIVertex(vertex, i);
		}
	}
}
