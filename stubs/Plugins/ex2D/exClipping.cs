// Stand-in for the ex2D sprite plug-in: exClipping, a rectangle that clips the planes added to
// it. Nothing is drawn.
using System.Collections.Generic;

public class exClipping : exPlane
{
	public List<exPlane> planes = new List<exPlane>();

	public void AddPlane(exPlane plane)
	{
		if (!planes.Contains(plane))
		{
			planes.Add(plane);
		}
	}
}
