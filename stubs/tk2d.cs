// Stand-in for 2D Toolkit's text mesh and sprite, which can't be had here. Nothing is drawn: text is
// what the screen shows.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f);
	
	public void Commit()
	{
	}
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f);
}
