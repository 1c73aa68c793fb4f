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
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vertex, i);
			minY = Mathf.Min(minY, vertex.position.y);
			maxY = Mathf.Max(maxY, vertex.position.y);
		}
		
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vertex, i);
			// InverseLerp over the lowest to highest local y maps each vertex into 0 to 1. The lowest
			// vertices get bottomColor, the highest get topColor, and the span in between blends.
			float normalizedY = Mathf.InverseLerp(minY, maxY, vertex.position.y);

			vertex.color = Color.Lerp(bottomColor, topColor, normalizedY);
			
			vh.SetUIVertex(vertex, i);
		}
	}
}
