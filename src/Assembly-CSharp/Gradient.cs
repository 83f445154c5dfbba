/*
 * Recolours a UI graphic's vertices with a vertical blend: it finds the lowest and highest vertex
 * y, then colours each vertex by its height between them, from bottomColor at the lowest to
 * topColor at the highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
	[SerializeField]
	private Color32 topColor = Color.white;

	[SerializeField]
	private Color32 bottomColor = Color.black;

	public override void ModifyVertices(List<UIVertex> vertexList)
	{
		if (!IsActive() || vertexList.Count == 0)
		{
			return;
		}
		int count = vertexList.Count;
		float bottomY = vertexList[0].position.y;
		float topY = vertexList[0].position.y;
		for (int i = 1; i < count; i++)
		{
			float vertexY = vertexList[i].position.y;
			if (vertexY > topY)
			{
				topY = vertexY;
			}
			else if (vertexY < bottomY)
			{
				bottomY = vertexY;
			}
		}
		// Example: y from -50 to 50 gives height 100, so a vertex at y 0 gets t 0.5, halfway
		// between the two colours.
		float height = topY - bottomY;
		for (int j = 0; j < count; j++)
		{
			UIVertex vertex = vertexList[j];
			vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / height);
			vertexList[j] = vertex;
		}
	}
}
